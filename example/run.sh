#!/usr/bin/env bash
# Starts the SQL Server stand-in with the schema, runs the example against it, and stops the stand-in.
# Build first (dotnet build at the root).
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
log=$(mktemp)
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll 0 Net.LorreNo.DataAccess/sql/EntBugData.sql > "$log" &
server=$!
trap 'kill $server' EXIT
for i in $(seq 100); do grep -q listening "$log" && break; sleep 0.2; done
port=$(awk '/listening/ { print $3 }' "$log")
mono example/bin/Debug/net48/Example.exe "Data Source=127.0.0.1,$port;User ID=sa;Password=standin;Initial Catalog=EntBugData"
