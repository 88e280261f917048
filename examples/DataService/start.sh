#!/usr/bin/env bash
# Starts the example on this machine: builds it, lays it out as ROOT/Services/DataService/ with ROOT/Config/
# DataServiceAddress.ini (http://127.0.0.1:PORT) and ROOT/Config/tenant.dbc (written by ConfigHelper.SaveConfig) naming
# a tenant database on the SQLite stand-in (created from 002_QueuingSystemCommon/sql/tenant.sql when absent), and runs it.
# Usage: examples/DataService/start.sh [ROOT (default ./run)] [PORT (default 9700)]
set -eu
src=$(cd "$(dirname "$0")/../.." && pwd)
root=$(realpath -m "${1:-$src/run}")
port=${2:-9700}
for p in examples/DataService/DataService.csproj stubs/SaveConfig/SaveConfig.csproj; do
  dotnet build "$src/$p" -nologo -v q
done
svc=$root/Services/DataService
mkdir -p "$svc" "$root/Config"
cp -r "$src"/examples/DataService/bin/Debug/net48/. "$src"/stubs/SaveConfig/bin/Debug/net48/SaveConfig.exe "$svc"/
db=$root/Config/tenant.db
[ -f "$db" ] || sqlite3 "$db" < "$src/002_QueuingSystemCommon/sql/tenant.sql"
export MONO_IOMAP=all
mono "$svc/SaveConfig.exe" tenant.dbc "Data Source=$db"
mono "$svc/SaveConfig.exe" DataServiceAddress.ini "http://127.0.0.1:$port"
cd "$svc"
exec mono DataService.exe
