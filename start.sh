#!/bin/sh
# Starts the program: the SQL Server stand-in, Mono's FastCGI server for web/, and nginx in front.
# Settings: PORT (HTTP, default 8080), FASTCGI_PORT (9000), SQL_PORT (14330, as in web/Web.config),
# DATA_DIR (the stand-in's database folder, default ./data). Stops all three on exit.
ROOT=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
SQL_PORT=${SQL_PORT:-14330}
DATA_DIR=${DATA_DIR:-$ROOT/data}
RUN=${RUN_DIR:-/tmp/backend-run-$PORT}
mkdir -p "$RUN" "$DATA_DIR"
trap 'kill $SQL_PID $MONO_PID $NGINX_PID 2>/dev/null' EXIT INT TERM

dotnet "$ROOT/stubs/SqlServer/bin/SqlServer.dll" --port "$SQL_PORT" --data "$DATA_DIR" --schema "$ROOT/db/schema.sql" &
SQL_PID=$!

MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:$FASTCGI_PORT /loglevels=Error &
MONO_PID=$!

cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi;
  proxy_temp_path $RUN/proxy;
  uwsgi_temp_path $RUN/uwsgi;
  scgi_temp_path $RUN/scgi;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$PORT;
    root $ROOT/web;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_read_timeout 300;
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
    }
  }
}
CONF
nginx -c "$RUN/nginx.conf" &
NGINX_PID=$!
wait $NGINX_PID
