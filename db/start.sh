#!/usr/bin/env bash
# Starts the MariaDB server that stands in for SQL Server, and loads the schema.
# Installs mariadb-server with apt-get when it is missing; keeps its data in $WF_DB_DIR
# (default /tmp/wfengine-db), listens on 127.0.0.1:3306 with lower_case_table_names=1.
# Every alias of the engine points at the database "wfengine" (user wf, password wf).
# With --reset the database is made anew.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
dir=${WF_DB_DIR:-/tmp/wfengine-db}
sock="$dir/mysqld.sock"

if ! command -v mariadbd >/dev/null 2>&1; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq >/dev/null
  apt-get install -y -qq mariadb-server >/dev/null
fi

sql() { mariadb --protocol=socket -S "$sock" -uroot "$@"; }

if ! sql -e "SELECT 1" >/dev/null 2>&1; then
  if [ ! -d "$dir/data/mysql" ]; then
    mkdir -p "$dir/data"
    mariadb-install-db --no-defaults --user=root --datadir="$dir/data" \
      --auth-root-authentication-method=normal --lower-case-table-names=1 >"$dir/install.log" 2>&1
  fi
  mariadbd --no-defaults --user=root --datadir="$dir/data" --socket="$sock" \
    --bind-address=127.0.0.1 --port=3306 --lower-case-table-names=1 \
    --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
    --innodb-lock-wait-timeout=10 --log-error="$dir/error.log" --pid-file="$dir/mysqld.pid" &
  for _ in $(seq 60); do
    sql -e "SELECT 1" >/dev/null 2>&1 && break
    sleep 1
  done
fi

if [ "${1:-}" = "--reset" ] || ! sql -e "USE wfengine" >/dev/null 2>&1; then
  sql -e "DROP DATABASE IF EXISTS wfengine; CREATE DATABASE wfengine;
    CREATE USER IF NOT EXISTS 'wf'@'127.0.0.1' IDENTIFIED BY 'wf';
    CREATE USER IF NOT EXISTS 'wf'@'localhost' IDENTIFIED BY 'wf';
    GRANT ALL ON wfengine.* TO 'wf'@'127.0.0.1'; GRANT ALL ON wfengine.* TO 'wf'@'localhost';"
  cat "$here/schema.sql" "$here/principle.sql" "$here/common.sql" | sql wfengine
fi
