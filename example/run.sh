#!/usr/bin/env bash
# Sets up and starts the server stand-in, runs the example against it, then stops the stand-in. As root.
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/setup.sh
dotnet build LorraRo.slnx -v q -nologo > /dev/null
dotnet stubs/Servers/bin/Debug/net10.0/LorraRo.Stubs.Servers.dll &
server=$!
trap 'kill $server' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/443) 2> /dev/null; do sleep 0.5; done
dotnet example/bin/Debug/net10.0/LorraRo.Example.dll
