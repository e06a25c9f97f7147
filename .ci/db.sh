#!/bin/bash
# Starts the local PostgreSQL 15 and makes the role and database that COMM.OLEDB's tests and
# example use (user toolkit, password toolkit, database toolkit on localhost).
set -e
pg_ctlcluster 15 main start 2>/dev/null || pg_ctlcluster 15 main status >/dev/null
su postgres -c "psql -qtAc \"SELECT 1 FROM pg_roles WHERE rolname='toolkit'\"" | grep -q 1 ||
  su postgres -c "psql -qc \"CREATE ROLE toolkit LOGIN PASSWORD 'toolkit'\""
su postgres -c "psql -qtAc \"SELECT 1 FROM pg_database WHERE datname='toolkit'\"" | grep -q 1 ||
  su postgres -c "createdb -O toolkit toolkit"
