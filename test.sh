#!/bin/bash
# Installs what is missing, starts MariaDB with the report service's schema, builds and tests.
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v mariadbd >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mariadb-server >/dev/null
fi
mariadb-admin ping >/dev/null 2>&1 || service mariadb start
mariadb < stubs/schema.sql
export MONO_IOMAP=all PATH="$PWD/stubs:$PATH"
dotnet test tests
