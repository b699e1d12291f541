#!/usr/bin/env bash
# ./run.sh start: installs what the machine lacks, builds, loads the database and serves the page
# ./run.sh test: the same, then runs the tests and stops the servers; ./run.sh stop: stops them
set -e
cd "$(dirname "$0")"
mkdir -p run

stop() {
    kill $(cat run/*.pid 2> /dev/null) 2> /dev/null || true
    rm -f run/*.pid
}

start() {
    command -v mcs fastcgi-mono-server4 nginx mariadb > /dev/null || { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends mono-devel mono-fastcgi-server4 nginx-light mariadb-server; }
    dotnet build lib -nologo -v q
    service mariadb start > run/mariadb.log 2>&1
    mariadb < db/pos.sql
    stop
    fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 > run/fastcgi.log 2>&1 &
    echo $! > run/fastcgi.pid
    nginx -p "$PWD/" -c conf/nginx.conf
    echo "http://127.0.0.1:8080/Inventory_MonthlyStock/Inventory_MonthlyStock.aspx?StaffID=1&StaffRoleID=1&LangID=1"
}

case "$1" in
    start) start ;;
    stop) stop ;;
    test) start; trap 'stop; service mariadb stop > run/mariadb.log 2>&1' EXIT; bash tests/test.sh ;;
    *) echo "usage: $0 start|test|stop"; exit 2 ;;
esac
