#!/usr/bin/env bash
# Starts the web service (build it first: dotnet test BackEnd.sln): fastcgi-mono-server4 with the
# app at /connect, and nginx on 127.0.0.1:8080 in front of it. Pids and logs go to run/.
# Stop it with: bash 004_ServiceCensusCoreControllers/web.sh stop
set -u
here=$(cd "$(dirname "$0")" && pwd)
run="$here/run"
mkdir -p "$run/tmp"

for pid in "$run"/*.pid; do
  [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null
  rm -f "$pid"
done
[ "${1:-}" = "stop" ] && exit 0

cd "$here"
nohup fastcgi-mono-server4 /applications=/connect:"$here" /socket=tcp:127.0.0.1:9009 /printlog=True \
  > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
nginx -p "$run" -c "$here/nginx.conf"
echo "Web service at http://127.0.0.1:8080/connect (logs in $run)"
