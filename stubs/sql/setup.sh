#!/usr/bin/env bash
# Stand-in for the database server: starts the local PostgreSQL cluster if it is not running, creates the role and
# database of the setting (env PGUSER/PGPASSWORD/PGDATABASE, defaults db2inst1/db2inst1/sample) with a schema named
# after the user, as the DB2 default schema, and loads catalog.sql into template1 and that database. Idempotent.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
user=${PGUSER:-db2inst1}
password=${PGPASSWORD:-db2inst1}
db=${PGDATABASE:-sample}

read -r version cluster port status _ < <(pg_lsclusters -h | head -n 1)
[ "$status" = online ] || pg_ctlcluster "$version" "$cluster" start

if [ "$(id -u)" = 0 ]; then as_postgres=(runuser -u postgres --); else as_postgres=(sudo -u postgres); fi
psql() { "${as_postgres[@]}" env -u PGHOST -u PGUSER -u PGPASSWORD -u PGDATABASE -u PGPORT PGOPTIONS=--client-min-messages=warning psql -X -q -v ON_ERROR_STOP=1 -p "$port" "$@"; }

psql -d postgres -v user="$user" -v password="$password" <<'SQL'
SELECT format('CREATE ROLE %I', :'user') WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = :'user') \gexec
ALTER ROLE :"user" LOGIN CREATEDB PASSWORD :'password';
SQL
for d in template1 "$db"; do
	psql -d postgres -v db="$d" -v user="$user" <<'SQL'
SELECT format('CREATE DATABASE %I OWNER %I', :'db', :'user') WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = :'db') \gexec
SQL
	psql -d "$d" < "$here/catalog.sql"
done
psql -d "$db" -v user="$user" <<<'CREATE SCHEMA IF NOT EXISTS :"user" AUTHORIZATION :"user";'
