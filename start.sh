#!/usr/bin/env bash
# Builds and starts the whole program on 127.0.0.1: PostgreSQL with a fresh database from db/schema.sql,
# the SQL Server stand-in, fastcgi-mono-server4 and nginx. Prints the address and how to sign in.
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
mkdir -p src/bin run
mcs -nologo -target:library -out:src/bin/DevExpress.Web.dll -r:System.Web -r:System.Data -r:System.Core stubs/DevExpress/*.cs
mcs -nologo -target:library -out:src/bin/SignIn.dll -r:System.Web stubs/SignIn.cs
dotnet build -nologo -v q -c Release -o stubs/SqlServer/bin/out stubs/SqlServer/SqlServer.csproj > run/build.log || { cat run/build.log; exit 1; }

# a previous run
[ -f run/pids ] && { kill $(cat run/pids) 2>/dev/null || true; rm run/pids; }
[ -f run/nginx.pid ] && { nginx -p "$root/run/" -c "$root/conf/nginx.conf" -s stop 2>/dev/null || true; sleep 1; }

pg_ctlcluster 15 main start >/dev/null 2>&1 || true
runuser -u postgres -- psql -q -c "alter user postgres password 'postgres'"
runuser -u postgres -- psql -q -c "drop database if exists broking with (force)" -c "create database broking"
PGPASSWORD=postgres psql -h 127.0.0.1 -U postgres -d broking -q -v ON_ERROR_STOP=1 -f db/schema.sql

nohup dotnet stubs/SqlServer/bin/out/SqlServer.dll > run/sqlserver.log 2>&1 & echo $! >> run/pids
nohup fastcgi-mono-server4 /applications=/:"$root/src/" /socket=tcp:127.0.0.1:9000 > run/fastcgi.log 2>&1 & echo $! >> run/pids
nginx -p "$root/run/" -c "$root/conf/nginx.conf"
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/signin.axd && break; sleep 1; done
curl -sf -o /dev/null http://127.0.0.1:8080/signin.axd || { echo "the site did not start"; cat run/fastcgi.log; exit 1; }
echo "Running at http://127.0.0.1:8080/management/exchange.aspx (also investment.aspx, frmNsdlBill.aspx, FXCMRatePopup.aspx?id=Add)"
echo "Sign in: http://127.0.0.1:8080/signin.axd?userid=1&LastFinYear=2026-2027&FinYearEnd=3/31/2027&userlastsegment=5"
