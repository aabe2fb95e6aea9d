#!/bin/sh
# Stand-in for Active Directory: loads users.ldif into a fresh folder and starts Debian's slapd
# on ldap://127.0.0.1:3890/, returning once it answers.
set -e
cd "$(dirname "$0")"
[ -f slapd.pid ] && kill "$(cat slapd.pid)" 2>/dev/null && sleep 1
rm -rf data && mkdir data
slapadd -f slapd.conf -l users.ldif
slapd -f slapd.conf -h ldap://127.0.0.1:3890/
for i in $(seq 50); do
    ldapsearch -x -H ldap://127.0.0.1:3890/ -b dc=intranet,dc=example -s base >/dev/null 2>&1 && exit 0
    sleep 0.2
done
echo "slapd did not answer" >&2; exit 1
