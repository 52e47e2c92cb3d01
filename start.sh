#!/usr/bin/env bash
# Builds the site and starts it: PostgreSQL (database loaded once), the mail catcher, the site under
# fastcgi-mono-server4 and nginx on http://127.0.0.1:8088/. Running it again restarts the site.
set -eu
root=$(cd "$(dirname "$0")" && pwd)
run=$root/.run
mkdir -p "$run/mail/tmp" "$run/mail/new" "$run/mail/cur"

dotnet build "$root/src/MireTec.csproj" -nologo -v q

service postgresql start >/dev/null
for i in $(seq 30); do su postgres -c "pg_isready -q" && break; sleep 1; done
if [ -z "$(su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'miretec'\"")" ]; then
    su postgres -c "psql -q -c \"CREATE ROLE miretec LOGIN PASSWORD 'miretec'\" -c 'CREATE DATABASE miretec OWNER miretec'"
    PGPASSWORD=miretec psql -q -h localhost -U miretec -d miretec -v ON_ERROR_STOP=1 -f "$root/db/schema.sql" -f "$root/db/seed.sql"
fi

stop() { [ -f "$run/$1.pid" ] && kill "$(cat "$run/$1.pid")" 2>/dev/null || true; rm -f "$run/$1.pid"; }
stop smtp; stop fastcgi; stop nginx
sleep 1

# aiosmtpd stands in for the mail server: every message becomes one file in .run/mail/new.
setsid /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox "$run/mail" >"$run/smtp.log" 2>&1 &
echo $! >"$run/smtp.pid"

MONO_IOMAP=all setsid fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9000 >"$run/fastcgi.log" 2>&1 &
echo $! >"$run/fastcgi.pid"

cat >"$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx.log;
events {}
http {
    access_log off;
    client_max_body_size 50m;
    server {
        listen 127.0.0.1:8088;
        root $root/src;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
setsid nginx -c "$run/nginx.conf" >/dev/null 2>&1 &

# The first request compiles the views.
for i in $(seq 120); do
    curl -sf -o /dev/null http://127.0.0.1:8088/Admin/Login/Index && { echo "Site: http://127.0.0.1:8088/"; exit 0; }
    sleep 2
done
echo "The site did not answer; see $run/fastcgi.log" >&2
exit 1
