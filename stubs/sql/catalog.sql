-- Stand-in for the database server's catalog: the DB2 catalog tables and views that the program's SQL reads,
-- made on PostgreSQL. Loaded by setup.sh into template1 (so every new database has it) and the setting's database.
-- Names follow DB2: an ordinary (unquoted) name, which PostgreSQL keeps in lower case, is shown in upper case.

CREATE SCHEMA IF NOT EXISTS sysibm;
CREATE SCHEMA IF NOT EXISTS syscat;
CREATE SCHEMA IF NOT EXISTS qsys2;

-- XML schema repository (XSR): objects (registered schemas), their components (documents) and which
-- components make up which object (HTYPE 'P' = primary document).
CREATE TABLE IF NOT EXISTS sysibm.sysxsrobjects (
	xsrobjectid bigint PRIMARY KEY,
	xsrobjectschema varchar(128) NOT NULL,
	xsrobjectname varchar(128) NOT NULL,
	targetnamespace varchar(1001),
	schemalocation varchar(1001),
	objectinfo text,
	objecttype char(1) NOT NULL DEFAULT 'S',
	owner varchar(128),
	create_time timestamp NOT NULL DEFAULT current_timestamp,
	alter_time timestamp NOT NULL DEFAULT current_timestamp,
	status char(1) NOT NULL DEFAULT 'C',
	decomposition char(1) NOT NULL DEFAULT 'N',
	remarks varchar(254)
);

CREATE TABLE IF NOT EXISTS sysibm.sysxsrobjectcomponents (
	xsrcomponentid bigint PRIMARY KEY,
	targetnamespace varchar(1001),
	schemalocation varchar(1001),
	component bytea,
	create_time timestamp NOT NULL DEFAULT current_timestamp,
	status char(1) NOT NULL DEFAULT 'C'
);

CREATE TABLE IF NOT EXISTS sysibm.sysxsrobjecthierarchies (
	xsrobjectid bigint NOT NULL,
	xsrcomponentid bigint NOT NULL,
	htype char(1) NOT NULL,
	targetnamespace varchar(1001),
	schemalocation varchar(1001),
	PRIMARY KEY (xsrobjectid, xsrcomponentid)
);

-- Linux/Unix/Windows: the components of each object by the object's schema and name.
CREATE OR REPLACE VIEW syscat.xsrobjectcomponents AS
SELECT o.xsrobjectschema AS objectschema, o.xsrobjectname AS objectname, o.xsrobjectid AS objectid,
	c.xsrcomponentid AS componentid, c.targetnamespace, c.schemalocation, c.component, c.create_time, c.status
FROM sysibm.sysxsrobjectcomponents c
JOIN sysibm.sysxsrobjecthierarchies h ON h.xsrcomponentid = c.xsrcomponentid
JOIN sysibm.sysxsrobjects o ON o.xsrobjectid = h.xsrobjectid;

-- z/OS (SYSIBM) and iSeries (QSYS2) names of the same repository.
CREATE OR REPLACE VIEW sysibm.xsrobjects AS
SELECT xsrobjectid, xsrobjectschema, xsrobjectname, targetnamespace, schemalocation, objectinfo, create_time, alter_time, status, remarks
FROM sysibm.sysxsrobjects;
CREATE OR REPLACE VIEW sysibm.xsrobjectcomponents AS
SELECT xsrcomponentid, targetnamespace, schemalocation, component, create_time, status FROM sysibm.sysxsrobjectcomponents;
CREATE OR REPLACE VIEW sysibm.xsrobjecthierarchies AS
SELECT xsrobjectid, xsrcomponentid, htype, targetnamespace, schemalocation FROM sysibm.sysxsrobjecthierarchies;
CREATE OR REPLACE VIEW qsys2.xsrobjects AS SELECT * FROM sysibm.xsrobjects;
CREATE OR REPLACE VIEW qsys2.xsrobjectcomponents AS SELECT * FROM sysibm.xsrobjectcomponents;
CREATE OR REPLACE VIEW qsys2.xsrobjecthierarchies AS SELECT * FROM sysibm.xsrobjecthierarchies;

-- A built-in type by its DB2 name.
CREATE OR REPLACE FUNCTION sysibm.typename(pgtype text) RETURNS varchar LANGUAGE sql IMMUTABLE AS $$
SELECT CASE pgtype
	WHEN 'int2' THEN 'SMALLINT' WHEN 'smallint' THEN 'SMALLINT'
	WHEN 'int4' THEN 'INTEGER' WHEN 'integer' THEN 'INTEGER'
	WHEN 'int8' THEN 'BIGINT' WHEN 'bigint' THEN 'BIGINT'
	WHEN 'numeric' THEN 'DECIMAL' WHEN 'float4' THEN 'REAL' WHEN 'real' THEN 'REAL'
	WHEN 'float8' THEN 'DOUBLE' WHEN 'double precision' THEN 'DOUBLE'
	WHEN 'bpchar' THEN 'CHARACTER' WHEN 'character' THEN 'CHARACTER'
	WHEN 'varchar' THEN 'VARCHAR' WHEN 'character varying' THEN 'VARCHAR'
	WHEN 'text' THEN 'CLOB' WHEN 'bytea' THEN 'BLOB' WHEN 'xml' THEN 'XML' WHEN 'bool' THEN 'BOOLEAN'
	WHEN 'date' THEN 'DATE' WHEN 'time' THEN 'TIME' WHEN 'time without time zone' THEN 'TIME'
	WHEN 'timestamp' THEN 'TIMESTAMP' WHEN 'timestamp without time zone' THEN 'TIMESTAMP'
	ELSE upper(pgtype) END
$$;

-- Tables (TYPE 'T'), views ('V') and materialized query tables ('S').
CREATE OR REPLACE VIEW syscat.tables AS
SELECT CASE WHEN n.nspname = lower(n.nspname) THEN upper(n.nspname) ELSE n.nspname END::varchar(128) AS tabschema,
	CASE WHEN c.relname = lower(c.relname) THEN upper(c.relname) ELSE c.relname END::varchar(128) AS tabname,
	upper(pg_get_userbyid(c.relowner))::varchar(128) AS owner,
	(CASE c.relkind WHEN 'v' THEN 'V' WHEN 'm' THEN 'S' ELSE 'T' END)::char(1) AS type,
	obj_description(c.oid, 'pg_class')::varchar(254) AS remarks
FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
WHERE c.relkind IN ('r', 'p', 'v', 'm') AND n.nspname NOT IN ('pg_catalog', 'information_schema') AND n.nspname NOT LIKE 'pg\_%';

-- Columns of tables and views, numbered from 0.
CREATE OR REPLACE VIEW syscat.columns AS
SELECT t.tabschema, t.tabname,
	CASE WHEN a.attname = lower(a.attname) THEN upper(a.attname) ELSE a.attname END::varchar(128) AS colname,
	(a.attnum - 1)::smallint AS colno,
	(CASE WHEN tn.nspname = 'pg_catalog' THEN 'SYSIBM' ELSE upper(tn.nspname) END)::varchar(128) AS typeschema,
	sysibm.typename(ty.typname::text) AS typename,
	(CASE WHEN ty.typname IN ('varchar', 'bpchar') AND a.atttypmod > 0 THEN a.atttypmod - 4
		WHEN ty.typname = 'numeric' AND a.atttypmod > 0 THEN ((a.atttypmod - 4) >> 16) & 65535
		WHEN ty.typlen > 0 THEN ty.typlen ELSE 0 END)::integer AS length,
	(CASE WHEN ty.typname = 'numeric' AND a.atttypmod > 0 THEN (a.atttypmod - 4) & 65535 ELSE 0 END)::smallint AS scale,
	(CASE WHEN a.attnotnull THEN 'N' ELSE 'Y' END)::char(1) AS nulls,
	col_description(c.oid, a.attnum)::varchar(254) AS remarks
FROM pg_attribute a
JOIN pg_class c ON c.oid = a.attrelid
JOIN pg_namespace n ON n.oid = c.relnamespace
JOIN syscat.tables t ON t.tabschema = CASE WHEN n.nspname = lower(n.nspname) THEN upper(n.nspname) ELSE n.nspname END
	AND t.tabname = CASE WHEN c.relname = lower(c.relname) THEN upper(c.relname) ELSE c.relname END
JOIN pg_type ty ON ty.oid = a.atttypid
JOIN pg_namespace tn ON tn.oid = ty.typnamespace
WHERE a.attnum > 0 AND NOT a.attisdropped;

-- Procedures (ROUTINETYPE 'P') and functions ('F'); the catalog's own helpers are not listed.
CREATE OR REPLACE VIEW syscat.routines AS
SELECT CASE WHEN n.nspname = lower(n.nspname) THEN upper(n.nspname) ELSE n.nspname END::varchar(128) AS routineschema,
	CASE WHEN p.proname = lower(p.proname) THEN upper(p.proname) ELSE p.proname END::varchar(128) AS routinename,
	(CASE p.prokind WHEN 'p' THEN 'P' ELSE 'F' END)::char(1) AS routinetype,
	(p.proname || '_' || p.oid)::varchar(128) AS specificname,
	p.pronargs::smallint AS parm_count,
	obj_description(p.oid, 'pg_proc')::varchar(254) AS remarks
FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace
WHERE p.prokind IN ('p', 'f') AND n.nspname NOT IN ('pg_catalog', 'information_schema', 'sysibm') AND n.nspname NOT LIKE 'pg\_%';

-- Parameters of procedures and functions, numbered from 1; ROWTYPE 'P' in, 'O' out, 'B' in and out.
CREATE OR REPLACE VIEW syscat.routineparms AS
SELECT r.routineschema, r.routinename, r.specificname,
	CASE WHEN p.parameter_name = lower(p.parameter_name) THEN upper(p.parameter_name) ELSE p.parameter_name END::varchar(128) AS parmname,
	p.ordinal_position::smallint AS ordinal,
	(CASE p.parameter_mode WHEN 'IN' THEN 'P' WHEN 'OUT' THEN 'O' ELSE 'B' END)::char(1) AS rowtype,
	sysibm.typename(p.data_type::text) AS typename
FROM information_schema.parameters p
JOIN syscat.routines r ON r.specificname = p.specific_name;

GRANT USAGE ON SCHEMA sysibm, syscat, qsys2 TO PUBLIC;
GRANT SELECT ON ALL TABLES IN SCHEMA sysibm, syscat, qsys2 TO PUBLIC;
GRANT INSERT, UPDATE, DELETE ON sysibm.sysxsrobjects, sysibm.sysxsrobjectcomponents, sysibm.sysxsrobjecthierarchies TO PUBLIC;
