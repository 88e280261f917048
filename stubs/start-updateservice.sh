#!/usr/bin/env bash
# Starts the update service on this machine (Mono) with the stand-ins of stubs/: builds it, lays it out as
# ROOT/Services/UpdateService/ with ROOT/Config/center.dbc (written by ConfigHelper.SaveConfig) and a centre database
# on the SQL Server stand-in (created from 002_QueuingSystemCommon/sql/center.sql when absent), then runs it with
# mono-service in the foreground on http://127.0.0.1:PORT/.
# Usage: stubs/start-updateservice.sh [ROOT (default ./run)] [PORT (default 9600)]
set -eu
src=$(cd "$(dirname "$0")/.." && pwd)
root=$(realpath -m "${1:-$src/run}")
port=${2:-9600}
for p in 003_QueuingSystemUpdateService/QueuingSystem.UpdateService.csproj stubs/SqlServerStandIn/SqlServerStandIn.csproj stubs/SaveConfig/SaveConfig.csproj; do
  dotnet build "$src/$p" -nologo -v q
done
svc=$root/Services/UpdateService
mkdir -p "$svc" "$root/Config"
cp -r "$src"/003_QueuingSystemUpdateService/bin/Debug/net48/. "$src"/stubs/SqlServerStandIn/bin/Debug/net48/SqlServerStandIn.dll \
  "$src"/stubs/SaveConfig/bin/Debug/net48/SaveConfig.exe "$svc"/
sed "s/9600/$port/" "$src/stubs/UpdateService.exe.config" > "$svc/QueuingSystem.UpdateService.exe.config"
db=$root/Config/center.db
[ -f "$db" ] || sqlite3 "$db" < "$src/002_QueuingSystemCommon/sql/center.sql"
export MONO_IOMAP=all
mono "$svc/SaveConfig.exe" center.dbc "Data Source=$db"
cd "$svc"
exec mono-service --no-daemon -l:"$root/updateservice.lock" QueuingSystem.UpdateService.exe
