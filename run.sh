#!/usr/bin/env bash
# Builds the Matrices Pro API and serves it on http://127.0.0.1:8080 (nginx + fastcgi-mono-server4).
#   ./run.sh         start it and serve until stopped (Ctrl-C)
#   ./run.sh test    start it, run the tests against it, stop it
# Run-time files (logs, temporary folders, attachment folders of Web.config) go under /tmp/matricespro.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
WEB=$ROOT/001_Services/src
RUN=/tmp/matricespro
PIDS=()

stop() {
    for pid in "${PIDS[@]:-}"; do [ -n "$pid" ] && kill "$pid" 2>/dev/null || true; done
    wait 2>/dev/null || true
}

wait_for() {
    for _ in $(seq 1 60); do
        if curl -s -o /dev/null "$1"; then return 0; fi
        sleep 1
    done
    echo "run.sh: $1 did not answer" >&2
    return 1
}

start() {
    dotnet build "$WEB/PelsaNex.csproj" -nologo -v q -clp:ErrorsOnly
    mkdir -p "$RUN/tmp" "$RUN/nginx" "$RUN/normas" "$RUN/adjuntos" "$RUN/adjuntos-normas"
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
