#!/usr/bin/env bash
# ./run.sh test    builds every project and runs all the tests under Mono
# ./run.sh start   builds, then serves the site (see serve) and prints its address
# ./run.sh serve   serves the web root without building: creates App_Data/clientinfo.db from
#                  App_Data/schema.sql if it is missing, starts fastcgi-mono-server4 and nginx
#                  on 127.0.0.1:$PORT (default 8080); WEBROOT and RUN_DIR may point elsewhere
# ./run.sh stop    ends the processes that serve started (those recorded in $RUN_DIR)
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
WEBROOT=${WEBROOT:-$PWD/ZenvaNix.Web}
RUN_DIR=${RUN_DIR:-$PWD/run}
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1))}

build() {
    dotnet build ZenvaNix.sln -nologo -v q -clp:ErrorsOnly
}

serve() {
    mkdir -p "$RUN_DIR/tmp"
    # ClientinfoDB in config/webconfig.xml names this file.
    if [ ! -f "$WEBROOT/App_Data/clientinfo.db" ]; then
        sqlite3 "$WEBROOT/App_Data/clientinfo.db" < "$WEBROOT/App_Data/schema.sql"
    fi
    cat > "$RUN_DIR/nginx.conf" <<CONF
daemon off;
pid $RUN_DIR/nginx.pid;
error_log $RUN_DIR/nginx-error.log;
events {}
http {
    include /etc/nginx/mime.types;
    access_log off;
    client_body_temp_path $RUN_DIR/tmp/body;
    fastcgi_temp_path $RUN_DIR/tmp/fastcgi;
    proxy_temp_path $RUN_DIR/tmp/proxy;
    uwsgi_temp_path $RUN_DIR/tmp/uwsgi;
    scgi_temp_path $RUN_DIR/tmp/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $WEBROOT;
        index Login.aspx;
        location ~* ^/(App_Data|bin|config|obj)/ { deny all; }
        location ~* \.(aspx|axd)$ {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
    # The server runs in the web root, so the relative SiteRoot setting names it.
    (cd "$WEBROOT" && exec fastcgi-mono-server4 /applications=/:"$WEBROOT" /socket=tcp:127.0.0.1:"$FCGI_PORT") \
        > "$RUN_DIR/fastcgi.log" 2>&1 &
    echo $! > "$RUN_DIR/fastcgi.pid"
    nginx -c "$RUN_DIR/nginx.conf" -p "$RUN_DIR" > "$RUN_DIR/nginx.log" 2>&1 &
    for _ in $(seq 1 120); do
        if curl -sf -o /dev/null "http://127.0.0.1:$PORT/Login.aspx"; then
            echo "The site is at http://127.0.0.1:$PORT/ (sign in as admin, password admin)"
            return 0
        fi
        sleep 1
    done
    echo "the site did not answer; see $RUN_DIR/fastcgi.log" >&2
    return 1
}

stop() {
    for name in nginx fastcgi; do
        if [ -f "$RUN_DIR/$name.pid" ]; then
            pid=$(cat "$RUN_DIR/$name.pid")
            kill "$pid" 2>/dev/null || true
            for _ in $(seq 1 50); do
                kill -0 "$pid" 2>/dev/null || break
                sleep 0.2
            done
            kill -9 "$pid" 2>/dev/null || true
            rm -f "$RUN_DIR/$name.pid"
        fi
    done
}

case "${1:-}" in
    build) build ;;
    test)
        build
        mono --debug tests/ZenvaNix.Tests/bin/Debug/net48/xunit.console.exe tests/ZenvaNix.Tests/bin/Debug/net48/ZenvaNix.Tests.dll -appdomains denied
        ;;
    start) build; serve ;;
    serve) serve ;;
    stop) stop ;;
    *)
        echo "usage: $0 build|test|start|serve|stop" >&2
        exit 2
        ;;
esac
