#!/usr/bin/env bash
# Starts the site and its database on 127.0.0.1:$PORT (default 8080): PostgreSQL (db/setup.sh), then the site
# built into site/bin, served by fastcgi-mono-server4 behind nginx. `./start.sh stop` stops the two servers.
# Run files and logs go to $RUN_DIR (default /tmp/tdscorrection-$PORT).
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-$((PORT + 1000))}
RUN=${RUN_DIR:-/tmp/tdscorrection-$PORT}
mkdir -p "$RUN"/{client_body,proxy,fastcgi,uwsgi,scgi}

stop() {
    for name in nginx fastcgi; do
        if [ -f "$RUN/$name.pid" ]; then
            kill "$(cat "$RUN/$name.pid")" 2>/dev/null || true
            rm -f "$RUN/$name.pid"
        fi
    done
}
stop
[ "${1:-}" = stop ] && exit 0

missing=()
command -v mono >/dev/null || missing+=(mono-complete)
command -v fastcgi-mono-server4 >/dev/null || missing+=(mono-fastcgi-server4)
command -v nginx >/dev/null || missing+=(nginx)
command -v curl >/dev/null || missing+=(curl)
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${missing[@]}"
fi

bash db/setup.sh
flock /tmp/build.lock dotnet build TdsCorrection.csproj -v q -nologo

MONO_IOMAP=all setsid fastcgi-mono-server4 "/applications=/:$ROOT/site/" "/socket=tcp:127.0.0.1:$FASTCGI_PORT" \
    > "$RUN/fastcgi.log" 2>&1 < /dev/null &
echo $! > "$RUN/fastcgi.pid"

sed -e "s|@RUN@|$RUN|g" -e "s|@SITE@|$ROOT/site|g" -e "s|@PORT@|$PORT|g" -e "s|@FASTCGI@|127.0.0.1:$FASTCGI_PORT|g" \
    host/nginx.conf > "$RUN/nginx.conf"
nginx -p "$RUN" -e "$RUN/nginx-error.log" -c "$RUN/nginx.conf"

# The first request compiles the page: wait until the site answers.
for _ in $(seq 1 60); do
    code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/Correction/Deduction.aspx" || true)
    [ "$code" != 000 ] && [ "$code" != 502 ] && [ "$code" != 504 ] && break
    sleep 2
done
echo "Serving http://127.0.0.1:$PORT/Correction/Deduction.aspx (answered $code); logs in $RUN"
