#!/usr/bin/env bash
# Starts the game: the Player runs `main` against the stand-in game and download server on 127.0.0.1.
#   ./play.sh [--input FILE] [--data DIR] [--frames N]      (arguments go to the Player)
# PLAY_BUILD=-p:DebugTop=true ./play.sh ...  runs the debug build.
# With --data DIR the server keeps its players in DIR.server.json, so a later run goes on from both saves.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/Player/Player.csproj -nologo -v q ${PLAY_BUILD:-} >/dev/null
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q >/dev/null
PORT=${PORT:-18080}
STATE=()
args=("$@")
for ((i = 0; i < ${#args[@]} - 1; i++)); do
	[ "${args[i]}" = "--data" ] && STATE=(--state "${args[i+1]%/}.server.json")
done
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" "${STATE[@]}" &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
sleep 1
HTTP_PROXY=http://127.0.0.1:$PORT dotnet stubs/Player/bin/Debug/net10.0/Player.dll main "$@"
