#!/bin/bash
# Installs the Debian packages the product needs here, starts MariaDB on this machine and
# creates the database user the README names (iqnetscan / iqnetscan, on localhost only).
set -e
export DEBIAN_FRONTEND=noninteractive
need=""
for p in mono-complete xvfb xauth mariadb-server gcc; do
	dpkg -s $p >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
	apt-get update
	apt-get install -y $need
fi
mysqladmin -uroot ping >/dev/null 2>&1 || service mariadb start
for i in $(seq 30); do mysqladmin -uroot ping >/dev/null 2>&1 && break; sleep 1; done
mysql -uroot <<'SQL'
CREATE USER IF NOT EXISTS 'iqnetscan'@'localhost' IDENTIFIED BY 'iqnetscan';
CREATE USER IF NOT EXISTS 'iqnetscan'@'127.0.0.1' IDENTIFIED BY 'iqnetscan';
GRANT ALL ON *.* TO 'iqnetscan'@'localhost' WITH GRANT OPTION;
GRANT ALL ON *.* TO 'iqnetscan'@'127.0.0.1' WITH GRANT OPTION;
CREATE DATABASE IF NOT EXISTS iqnetscan;
SQL
