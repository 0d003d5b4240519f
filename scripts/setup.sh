#!/bin/bash
# Installs the Debian packages the product needs here, starts MariaDB on this machine,
# creates the database user the README names (iqnetscan / iqnetscan, on localhost only) and
# lets the names of the stand-in network's hosts (stubs/network) resolve to their loopback
# addresses.
set -e
export DEBIAN_FRONTEND=noninteractive
need=""
for p in mono-complete xvfb xauth mariadb-server gcc vsftpd openssh-server; do
	dpkg -s $p >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
	apt-get update
	apt-get install -y $need
fi
# The product's SQL and stored procedures are written for MySQL 5's default, non-strict mode, and
# for read-committed transactions (SQL Server's default): its procedures' own locks wait on each
# other's reads under MariaDB's default repeatable read.
printf '[mysqld]\nsql_mode = NO_ENGINE_SUBSTITUTION\ntransaction_isolation = READ-COMMITTED\n' > /etc/mysql/mariadb.conf.d/60-iqnetscan.cnf
mysqladmin -uroot ping >/dev/null 2>&1 || service mariadb start
for i in $(seq 30); do mysqladmin -uroot ping >/dev/null 2>&1 && break; sleep 1; done
mysql -uroot <<'SQL'
CREATE USER IF NOT EXISTS 'iqnetscan'@'localhost' IDENTIFIED BY 'iqnetscan';
CREATE USER IF NOT EXISTS 'iqnetscan'@'127.0.0.1' IDENTIFIED BY 'iqnetscan';
GRANT ALL ON *.* TO 'iqnetscan'@'localhost' WITH GRANT OPTION;
GRANT ALL ON *.* TO 'iqnetscan'@'127.0.0.1' WITH GRANT OPTION;
CREATE DATABASE IF NOT EXISTS iqnetscan;
SET GLOBAL sql_mode = 'NO_ENGINE_SUBSTITUTION';
SET GLOBAL tx_isolation = 'READ-COMMITTED';
SQL
sed -i '/# iQNetScan stand-in network/d' /etc/hosts
for f in "$(dirname "$0")"/../stubs/network/*.host; do
	name=$(awk -F= '/^\[/ { s = $0 } s == "[host]" && $1 == "name" { print $2; exit }' "$f")
	ip=$(awk -F= '/^\[/ { s = $0 } s == "[host]" && $1 == "ip" { print $2; exit }' "$f")
	if [ -n "$name" ] && [ -n "$ip" ]; then
		echo "$ip $name # iQNetScan stand-in network" >> /etc/hosts
	fi
done
