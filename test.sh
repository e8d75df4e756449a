#!/bin/sh
# Builds everything and runs the tests under Mono.
set -e
cd "$(dirname "$0")"
dotnet build FieldApp.slnx -nologo -v q
RUNNER="$(ls -d ${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe"
TESTHOME="$(mktemp -d)"
ANDROID_APP_DIR="$PWD/001_AppLibrary" HOME="$TESTHOME" mono "$RUNNER" tests/AppLibrary.Tests/bin/Debug/net48/AppLibrary.Tests.dll -noshadow "$@"
TESTHOME="$(mktemp -d)"
ANDROID_APP_DIR="$PWD/001_AppLibrary" HOME="$TESTHOME" mono "$RUNNER" tests/AppOnHost.Tests/bin/Debug/net48/AppOnHost.Tests.dll -noshadow "$@"
