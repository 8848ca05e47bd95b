#!/usr/bin/env bash
# The start: the Stories API stand-in server on 127.0.0.1 and the host pointed at it.
# usage: ./start.sh [--mode Authoring|Player] [--create-new] [--book FILE] [--data DIR] [--scene NAME]   (input lines on standard input)
set -euo pipefail
cd "$(dirname "$0")"
port=${PORT:-5080}
dotnet build Jalnolin.sln -v q -nologo >&2
dotnet stubs/StoriesApi/bin/Debug/net10.0/StoriesApi.dll --port "$port" >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet host/bin/Debug/net10.0/Jalnolin.Host.dll --api "http://127.0.0.1:$port/" "$@"
