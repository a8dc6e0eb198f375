#!/usr/bin/env bash
# Starts GSyncCalendar against the stand-ins: builds it, starts the Calendar server stand-in with a copy of
# the sample store (its dates moved to this month), points the ini's BaseUri at it, then starts the program.
set -e
cd "$(dirname "$0")/.."
dotnet build GSyncCalendar.csproj -nologo -v q
dotnet build stubs/CalendarServer/CalendarServer.csproj -nologo -v q
app=bin/Debug/net48
port=${PORT:-8765}
[ -f $app/store.json ] || sed "s/2026-12/$(date +%Y-%m)/g" stubs/sample-store.json > $app/store.json
mono stubs/CalendarServer/bin/Debug/net48/CalendarServer.exe $port $app/store.json $app &
server=$!
trap 'kill $server' EXIT
touch $app/GSyncCalendar.ini
LC_ALL=C sed -i '/^BaseUri=/d' $app/GSyncCalendar.ini
printf 'BaseUri=http://127.0.0.1:%s/calendar/v3/\r\n' $port >> $app/GSyncCalendar.ini
sleep 1
mono $app/GSyncCalendar.exe
