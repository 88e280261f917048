-- The centre database: the tables that the centre models and the update service read and write.
-- Plain SQL that both SQL Server and SQLite accept.

-- Versions each unit (tenant) must run; the row 'common' is the default for every unit.
create table [qsc_versions] (
    unit_code nvarchar(50) not null primary key,
    callclient_ver nvarchar(50) null,
    androidrankclient_ver nvarchar(50) null,
    windowrankclient_ver nvarchar(50) null,
    tvclient_ver nvarchar(50) null,
    ticketclient_ver nvarchar(50) null,
    syncscreen_ver nvarchar(50) null,
    synczhscreen_ver nvarchar(50) null,
    windowscreen_ver nvarchar(50) null,
    ledaudioserivce_ver nvarchar(50) null,
    dataservice_ver nvarchar(50) null
);

-- The package of each version of a product.
create table [qsc_versions_package] (
    product_key nvarchar(50) not null,
    version nvarchar(50) not null,
    path nvarchar(500) null,
    memo nvarchar(500) null,
    primary key (product_key, version)
);

-- The database server of each unit (tenant).
create table [dbserver] (
    unit_code nvarchar(50) not null primary key,
    unit_name nvarchar(255) null,
    server nvarchar(255) null,
    dbname nvarchar(255) null,
    dbuser nvarchar(255) null,
    dbpass nvarchar(255) null,
    last_update_user nvarchar(50) null,
    last_update_time datetime null
);

-- Centre settings (CenterSystemConfigModel).
create table [system] (
    [KEY] nvarchar(50) not null primary key,
    VALUE nvarchar(255) null,
    MEMO nvarchar(255) null
);
