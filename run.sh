#!/usr/bin/env bash
# Starts the game in the host example: bash run.sh SETTINGS [REWARDS_FILE [PORT]]
# With a rewards file, the reward server stand-in runs beside the host on 127.0.0.1:PORT (33364).
set -euo pipefail
settings=$(realpath "$1")
rewards=${2:+$(realpath "$2")}
cd "$(dirname "$0")"
dotnet build Game.slnx -nologo -v q >&2
if [ -n "$rewards" ]; then
  dotnet stubs/RewardServer/bin/Debug/net10.0/RewardServer.dll "$rewards" "${3:-33364}" >&2 &
  trap 'kill $!' EXIT
  sleep 1
fi
dotnet host/bin/Debug/net10.0/Host.dll "$settings"
