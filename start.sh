#!/bin/bash
# Starts the app in the host (stubs/Host) with the stand-in web API (stubs/Server) on this machine.
# usage: ./start.sh [DATADIR [COMMANDFILE]]
#   DATADIR keeps the app's data (SQLite files, preferences) and the server's (DATADIR/server); default ./data.
#   Commands (show, type ID TEXT, click ID, item ID N, menu ID, dialog N|TEXT, scan TEXT, intent ACTION [NAME=VALUE ...],
#   pin N|TEXT, notification TEXT, back, quit) are read from COMMANDFILE or typed in; see stubs/Host/Program.cs. FIELDAPP_PORT picks the server's port (default: the first free from 5080).
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
mkdir -p "${1:-data}"
DATA="$(cd "${1:-data}" && pwd)"
[ $# -gt 0 ] && shift
[ $# -gt 0 ] && [ -f "$1" ] && set -- "$(cd "$(dirname "$1")" && pwd)/$(basename "$1")"
HOST="$ROOT/stubs/Host/bin/Debug/net48/Host.exe"
SERVER="$ROOT/stubs/Server/bin/Debug/net48/Server.exe"
if [ ! -f "$HOST" ] || [ ! -f "$SERVER" ] || [ -n "$(find "$ROOT/AppLibrary" "$ROOT/PelvirelVusikview" "$ROOT/stubs" \
    \( -name bin -o -name obj \) -prune -o \( -name '*.cs' -o -name '*.csproj' -o -name 'seed*.json' \) -newer "$HOST" -print | head -1)" ]; then
  dotnet build "$ROOT/FieldApp.slnx" -nologo -v q >&2
fi
PORT=${FIELDAPP_PORT:-5080}
if [ -z "$FIELDAPP_PORT" ]; then
  while (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null; do PORT=$((PORT + 1)); done
fi
mkdir -p "$DATA/server"
mono --debug "$SERVER" --port "$PORT" --data "$DATA/server" >"$DATA/server.log" 2>&1 &
SERVER_PID=$!
trap 'kill $SERVER_PID 2>/dev/null' EXIT
trap 'exit 130' INT TERM
for i in $(seq 100); do
  (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null && break
  kill -0 $SERVER_PID 2>/dev/null || { echo "The server stopped; see $DATA/server.log" >&2; exit 1; }
  sleep 0.1
done
export FIELDAPP_BASE_URI="http://127.0.0.1:$PORT/{0}/"
export HOME="$DATA"
mono --debug "$HOST" --app "$ROOT/AppLibrary" --data "$DATA" "$@"
