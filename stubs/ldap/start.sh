#!/usr/bin/env bash
# Stand-in for an Active Directory domain controller: starts Debian's OpenLDAP server (slapd) as
# the current user on 127.0.0.1:PORT with the directory of directory.ldif, built in DIR.
# Usage: start.sh PORT DIR (stop it with: kill $(cat DIR/slapd.pid)). The domain to enter in
# the program is then localhost:PORT/dc=example,dc=test.
set -e
port=$1 dir=$2 here=$(cd "$(dirname "$0")" && pwd)
rm -rf "$dir" && mkdir -p "$dir/config" "$dir/data"
sed "s|@DIR@|$dir|" "$here/config.ldif" | slapadd -q -n0 -F "$dir/config"
slapadd -q -n1 -F "$dir/config" -l "$here/directory.ldif"
slapd -F "$dir/config" -h "ldap://127.0.0.1:$port/"
for i in $(seq 50); do ldapsearch -x -H "ldap://127.0.0.1:$port/" -b dc=example,dc=test -s base >/dev/null 2>&1 && exit 0; sleep 0.1; done
echo "slapd did not start on port $port" >&2; exit 1
