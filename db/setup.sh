#!/usr/bin/env bash
# Sets up the site's database on this machine; run as root, as often as needed:
# installs PostgreSQL when it is missing, starts its cluster on 127.0.0.1:5432, creates the role
# tds (password tds) and the database tdscorrection owned by it, then reloads db/schema.sql and
# db/lookup.sql. Reloading drops every table, so all rows are lost.
set -euo pipefail

here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
export PGOPTIONS='-c client_min_messages=warning'

fail()
{
    echo "db/setup.sh: $*" >&2
    exit 1
}

[ "$(id -u)" -eq 0 ] || fail "run it as root"

# PostgreSQL itself.
if ! command -v pg_ctlcluster >/dev/null 2>&1 || ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -qq >/dev/null || fail "apt-get update failed"
    apt-get install -y -qq postgresql >/dev/null || fail "installing postgresql failed"
fi
version="$(ls /usr/lib/postgresql | sort -V | tail -n 1)"
[ -x "/usr/lib/postgresql/$version/bin/postgres" ] || fail "no postgres binary under /usr/lib/postgresql"

# Its cluster, listening on 127.0.0.1:5432 only.
if ! pg_lsclusters -h | awk -v v="$version" '$1 == v && $2 == "main" { found = 1 } END { exit !found }'; then
    pg_createcluster "$version" main >/dev/null || fail "creating the cluster $version/main failed"
fi
confdir="/etc/postgresql/$version/main"
grep -q "^include_dir = 'conf.d'" "$confdir/postgresql.conf" || fail "$confdir/postgresql.conf does not include conf.d"
wanted="# written by db/setup.sh of the deduction correction site
listen_addresses = '127.0.0.1'
port = 5432"
changed=0
if [ "$(cat "$confdir/conf.d/tdscorrection.conf" 2>/dev/null || true)" != "$wanted" ]; then
    mkdir -p "$confdir/conf.d"
    printf '%s\n' "$wanted" >"$confdir/conf.d/tdscorrection.conf"
    changed=1
fi
if pg_ctlcluster "$version" main status >/dev/null 2>&1; then
    if [ "$changed" -eq 1 ]; then
        pg_ctlcluster "$version" main restart || fail "restarting the cluster failed"
    fi
else
    pg_ctlcluster "$version" main start || fail "starting the cluster failed"
fi
for _ in $(seq 1 30); do
    pg_isready -q -h 127.0.0.1 -p 5432 && break
    sleep 1
done
pg_isready -q -h 127.0.0.1 -p 5432 || fail "PostgreSQL does not answer on 127.0.0.1:5432"

# Role and database.
as_postgres()
{
    (cd / && runuser -u postgres -- psql -X -q -v ON_ERROR_STOP=1 -p 5432 "$@")
}
if [ "$(as_postgres -tAc "SELECT 1 FROM pg_roles WHERE rolname = 'tds'")" = "1" ]; then
    as_postgres -c "ALTER ROLE tds LOGIN PASSWORD 'tds'" || fail "altering role tds failed"
else
    as_postgres -c "CREATE ROLE tds LOGIN PASSWORD 'tds'" || fail "creating role tds failed"
fi
if [ "$(as_postgres -tAc "SELECT 1 FROM pg_database WHERE datname = 'tdscorrection'")" != "1" ]; then
    as_postgres -c "CREATE DATABASE tdscorrection OWNER tds" || fail "creating database tdscorrection failed"
fi

# Tables and lookup data, loaded as tds over TCP (the way the site connects).
for file in schema.sql lookup.sql; do
    PGPASSWORD=tds psql -X -q -1 -v ON_ERROR_STOP=1 -h 127.0.0.1 -p 5432 -U tds -d tdscorrection \
        -f "$here/$file" >/dev/null || fail "loading $file failed"
done
echo "database tdscorrection ready on 127.0.0.1:5432"
