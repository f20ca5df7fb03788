#!/usr/bin/env bash
# Prepares this machine for the server stand-in (stubs/Servers), as root; safe to run again.
# - maps every host name the stand-in answers for to 127.0.0.1 in /etc/hosts (lines marked lorraro-standin);
# - makes one self-signed certificate for all of them (stubs/Servers/certs) and adds it to the system's
#   trusted roots as /usr/local/share/ca-certificates/lorraro-standin.crt.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
certs="$here/Servers/certs"
hosts=$(dotnet run --project "$here/Servers" -- --hosts | tail -n 1)

grep -v '# lorraro-standin$' /etc/hosts > /tmp/hosts.lorraro || true
echo "127.0.0.1 $hosts # lorraro-standin" >> /tmp/hosts.lorraro
cat /tmp/hosts.lorraro > /etc/hosts
rm -f /tmp/hosts.lorraro

if [ ! -f "$certs/standin.crt" ]; then
  mkdir -p "$certs"
  san=$(printf 'DNS:%s,' $hosts)
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=LorraRo stand-in" \
    -keyout "$certs/standin.key" -out "$certs/standin.crt" \
    -addext "subjectAltName=${san%,}" -addext "basicConstraints=critical,CA:TRUE" 2>/dev/null
fi
if ! cmp -s "$certs/standin.crt" /usr/local/share/ca-certificates/lorraro-standin.crt; then
  cp "$certs/standin.crt" /usr/local/share/ca-certificates/lorraro-standin.crt
  update-ca-certificates >/dev/null 2>&1
fi
