#!/usr/bin/env bash
# Stand-in for the GPS server (which is not rebuilt): starts a private PostgreSQL cluster on
# 127.0.0.1 holding that server's three databases (schema02.sql, schema03.sql, schema03_v2.sql)
# and fills them with sample devices and tracks (feeder.py feed), then writes the program's
# database settings into zaltedor.ini (feeder.py ini; skipped with GPSD_NO_INI=1).
#   start.sh [folder]      folder of the cluster, default /tmp/pelmenia-pg; re-created on every run
# Port: $PGPORT, default 55432. Superuser postgres, password postgres, scram-sha-256 on every
# connection. Run as root, the server runs as the system user postgres. Stop with stop.sh [folder].
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
dir="$(realpath -m "${1:-/tmp/pelmenia-pg}")"
export PGPORT="${PGPORT:-55432}"
export PGBIN="${PGBIN:-$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -n 1)}"
[ -x "$PGBIN/initdb" ] || { echo "start.sh: no PostgreSQL server found (apt-get install postgresql)" >&2; exit 1; }
owner() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

"$here/stop.sh" "$dir" >/dev/null 2>&1 || true
rm -rf "$dir"
mkdir -p "$dir"
[ "$(id -u)" != 0 ] || chown postgres: "$dir"
owner sh -c "umask 077; echo postgres > '$dir/pw'"
owner "$PGBIN/initdb" -D "$dir/data" -U postgres --pwfile="$dir/pw" --auth=scram-sha-256 -E UTF8 --no-locale >/dev/null
rm -f "$dir/pw"
cat >> "$dir/data/postgresql.conf" <<CONF
listen_addresses = '127.0.0.1'
port = $PGPORT
unix_socket_directories = '$dir'
CONF
owner "$PGBIN/pg_ctl" -D "$dir/data" -l "$dir/server.log" -w start >/dev/null || { tail -n 5 "$dir/server.log" >&2; exit 1; }

export PGPASSWORD=postgres
psql=("$PGBIN/psql" -X -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p "$PGPORT" -U postgres)
for db in pelmenia02 pelmenia03 pelmenia03_v2; do
  "${psql[@]}" -d postgres -c "CREATE DATABASE $db"
done
"${psql[@]}" -d pelmenia02 -f "$here/schema02.sql"
"${psql[@]}" -d pelmenia03 -f "$here/schema03.sql"
"${psql[@]}" -d pelmenia03_v2 -f "$here/schema03_v2.sql"
python3 "$here/feeder.py" feed
[ "${GPSD_NO_INI:-}" = 1 ] || python3 "$here/feeder.py" ini
echo "gpsd stand-in: PostgreSQL on 127.0.0.1:$PGPORT (cluster $dir), databases pelmenia02, pelmenia03, pelmenia03_v2"
