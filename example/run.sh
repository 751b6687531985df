#!/usr/bin/env bash
# Starts the ad platform stand-in (stubs/AdServer) on a free 127.0.0.1 port, runs the example
# through it as the SDK's http_proxy with the buttons given as arguments, then stops the server.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build example/Example.csproj -nologo -v q >/dev/null
dotnet build stubs/AdServer/AdServer.csproj -nologo -v q >/dev/null
log=$(mktemp)
dotnet stubs/AdServer/bin/Debug/net10.0/AdServer.dll >"$log" &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
for _ in $(seq 100); do grep -q '^http://' "$log" && break; sleep 0.2; done
http_proxy=$(head -n 1 "$log") dotnet example/bin/Debug/net10.0/Example.dll "$@"
