#!/usr/bin/env bash
# Builds the Matrices Pro API and serves it on http://127.0.0.1:8080 (nginx + fastcgi-mono-server4).
#   ./run.sh         start it and serve until stopped (Ctrl-C)
#   ./run.sh test    start it, run the tests against it, stop it
# Run-time files (logs, temporary folders, attachment folders of Web.config) go under /tmp/matricespro.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
WEB=$ROOT/001_Services/src
RUN=/tmp/matricespro
PG_BIN=/usr/lib/postgresql/15/bin
PG_PORT=54329
PIDS=()
PG_STARTED=

# PostgreSQL refuses to run as root: its commands run as the user postgres then.
as_postgres() {
    if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi
}

stop() {
    for pid in "${PIDS[@]:-}"; do [ -n "$pid" ] && kill "$pid" 2>/dev/null || true; done
    wait 2>/dev/null || true
    if [ -n "$PG_STARTED" ]; then as_postgres "$PG_BIN/pg_ctl" -D "$RUN/pg/data" -m fast -w stop > /dev/null || true; fi
}

wait_for() {
    for _ in $(seq 1 60); do
        if curl -s -o /dev/null "$1"; then return 0; fi
        sleep 1
    done
    echo "run.sh: $1 did not answer" >&2
    return 1
}

wait_for_port() {
    for _ in $(seq 1 60); do
        if (exec 3<> "/dev/tcp/127.0.0.1/$1") 2> /dev/null; then return 0; fi
        sleep 1
    done
    echo "run.sh: nothing listens on port $1" >&2
    return 1
}

# A new private PostgreSQL cluster on 127.0.0.1, loaded with the database of 001_Services/db.
start_database() {
    rm -rf "$RUN/pg"
    mkdir -p "$RUN/pg"
    [ "$(id -u)" = 0 ] && chown postgres "$RUN/pg"
    as_postgres "$PG_BIN/initdb" -D "$RUN/pg/data" -U postgres -A trust -E UTF8 --locale=C.UTF-8 > "$RUN/pg/initdb.log"
    as_postgres "$PG_BIN/pg_ctl" -D "$RUN/pg/data" -l "$RUN/pg/postgres.log" \
        -o "-c listen_addresses=127.0.0.1 -p $PG_PORT -k $RUN/pg" -w start > /dev/null
    PG_STARTED=1
    psql -h 127.0.0.1 -p "$PG_PORT" -U postgres -q -c "CREATE DATABASE matricespro"
    for file in schema data procedures; do
        psql -h 127.0.0.1 -p "$PG_PORT" -U postgres -d matricespro -q -v ON_ERROR_STOP=1 -f "$ROOT/001_Services/db/$file.sql" > /dev/null
    done
}

start() {
    dotnet build "$WEB/PelsaNex.csproj" -nologo -v q -clp:ErrorsOnly
    dotnet build "$ROOT/stubs/sqlserver/SqlServerStandIn.csproj" -nologo -v q -clp:ErrorsOnly -o "$RUN/stubs/sqlserver"
    dotnet build "$ROOT/stubs/whmcs/WhmcsStandIn.csproj" -nologo -v q -clp:ErrorsOnly -o "$RUN/stubs/whmcs"
    mkdir -p "$RUN/tmp" "$RUN/nginx" "$RUN/normas" "$RUN/adjuntos" "$RUN/adjuntos-normas"
    start_database
    dotnet "$RUN/stubs/sqlserver/SqlServerStandIn.dll" 14330 "Host=127.0.0.1;Port=$PG_PORT;Username=postgres;Database=matricespro" > "$RUN/sqlserver.log" 2>&1 &
    PIDS+=($!)
    wait_for_port 14330
    # Identifier and secret as in Web.config (WhmcsIdentifier, WhmcsSecret).
    dotnet "$RUN/stubs/whmcs/WhmcsStandIn.dll" 8091 pelsanex pelsanex > "$RUN/whmcs.log" 2>&1 &
    PIDS+=($!)
    wait_for_port 8091
    sed "s|@WEB@|$WEB|; s|@RUN@|$RUN|g" "$ROOT/nginx.conf" > "$RUN/nginx/nginx.conf"
    nginx -c "$RUN/nginx/nginx.conf" -p "$RUN/nginx" &
    PIDS+=($!)
    TMPDIR=$RUN/tmp fastcgi-mono-server4 /applications=/:"$WEB" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
    PIDS+=($!)
    wait_for http://127.0.0.1:8080/api/ping
}

trap stop EXIT
trap 'exit 130' INT TERM
start
case "${1:-serve}" in
    test)
        dotnet test "$ROOT/tests/PelsaNex.Tests/PelsaNex.Tests.csproj" -nologo
        ;;
    *)
        echo "Matrices Pro API on http://127.0.0.1:8080 (Ctrl-C stops it)"
        wait
        ;;
esac
