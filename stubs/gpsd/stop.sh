#!/usr/bin/env bash
# Stops the GPS server stand-in's PostgreSQL cluster started by start.sh.
#   stop.sh [folder]      default /tmp/pelmenia-pg (the folder is kept; start.sh re-creates it)
set -euo pipefail
dir="$(realpath -m "${1:-/tmp/pelmenia-pg}")"
bin="${PGBIN:-$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -n 1)}"
[ -f "$dir/data/postmaster.pid" ] || exit 0
if [ "$(id -u)" = 0 ]; then
  runuser -u postgres -- "$bin/pg_ctl" -D "$dir/data" -m fast -w stop
else
  "$bin/pg_ctl" -D "$dir/data" -m fast -w stop
fi
