#!/usr/bin/env bash
# Stand-in for the hospital's Oracle server: installs Debian's PostgreSQL where it is missing,
# starts its cluster, and creates the login role of example/App.config and tests/App.config that
# the control passes to LogOn, that role's default database and the schema from
# src/DataAccess/Database/schema.sql.
# Run as root.
set -euo pipefail
cd "$(dirname "$0")/.."
user=system
password=YOUR_DB_PASSWORD

if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
version=$(ls /usr/lib/postgresql | sort -n | tail -n 1)
pg_lsclusters -h | grep -q . || pg_createcluster "$version" main
cluster=$(pg_lsclusters -h | head -n 1 | awk '{print $1, $2}')
pg_ctlcluster $cluster status >/dev/null || pg_ctlcluster $cluster start

as_postgres() { (cd / && runuser -u postgres -- psql -v ON_ERROR_STOP=1 -tA "$@"); }
[ -n "$(as_postgres -c "select 1 from pg_roles where rolname = '$user'")" ] ||
    as_postgres -c "create role \"$user\" login password '$password'"
[ -n "$(as_postgres -c "select 1 from pg_database where datname = '$user'")" ] ||
    as_postgres -c "create database \"$user\" owner \"$user\""
export PGPASSWORD=$password
db() { psql -v ON_ERROR_STOP=1 -tA -h localhost -U "$user" -d "$user" "$@"; }
[ -n "$(db -c "select 1 from pg_namespace where nspname = 'medna'")" ] ||
    db -f src/DataAccess/Database/schema.sql
