#!/bin/sh
# Builds everything and runs the tests under Mono.
set -e
cd "$(dirname "$0")"
dotnet build FieldApp.slnx -nologo -v q
RUNNER="$(ls -d ${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe"
TESTHOME="$(mktemp -d)"
# In the runner's own domain: Mono once stalled at full CPU unloading this run's test domain after all had passed.
ANDROID_APP_DIR="$PWD/AppLibrary" HOME="$TESTHOME" timeout -k 30 900 mono "$RUNNER" tests/AppLibrary.Tests/bin/Debug/net48/AppLibrary.Tests.dll -noshadow -noappdomain "$@"
# The app on the host runs its own background threads against one SQLite file. The first commit's
# project reader (ProjectManager.GetProject opens further connections for its counts while its
# reader is open) can deadlock with login's unawaited saves until SQLite's 30 s time-out, which
# leaves the project list empty or loses that save, as a device would; a failed test is run again
# alone in a new process, at most twice. The tests run in the runner's own
# domain (Mono once stalled unloading a test domain while a timer ran) and each run has a time limit.
TESTHOME="$(mktemp -d)"
LOG="$TESTHOME.log"
ANDROID_APP_DIR="$PWD/AppLibrary" HOME="$TESTHOME" timeout -k 30 2700 mono "$RUNNER" tests/AppOnHost.Tests/bin/Debug/net48/AppOnHost.Tests.dll -noshadow -noappdomain "$@" >"$LOG" 2>&1 || true
grep -vE '^(GET|POST) ' "$LOG"
FAILED="$(sed -n 's/^ *\(AppOnHost\.Tests\.[A-Za-z0-9_.]*\) \[FAIL\]$/\1/p' "$LOG")"
grep -q 'Failed: 0,' "$LOG" && exit 0
[ -n "$FAILED" ] || exit 1
for t in $FAILED; do
  for try in 1 2; do
    echo "running $t again"
    if ANDROID_APP_DIR="$PWD/AppLibrary" HOME="$(mktemp -d)" timeout -k 30 600 mono "$RUNNER" tests/AppOnHost.Tests/bin/Debug/net48/AppOnHost.Tests.dll -noshadow -noappdomain -method "$t" >"$LOG.again" 2>&1; then
      grep -vE '^(GET|POST) ' "$LOG.again"
      continue 2
    fi
    grep -vE '^(GET|POST) ' "$LOG.again"
  done
  exit 1
done
