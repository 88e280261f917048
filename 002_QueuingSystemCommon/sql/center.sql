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

-- Applications that call the centre, with their access tokens (CenterApplicationModel).
create table APPLICATION (
    APPID nvarchar(50) not null primary key,
    SECRET_KEY nvarchar(64) null,
    ACCESS_TOKEN nvarchar(64) null,
    EXPIRE_DATE nvarchar(50) null
);

-- Matters (CenterThingsModel).
create table things (
    UID int not null primary key,
    SWSX_DM nvarchar(255) null,
    SWSX_MC nvarchar(255) null,
    SJ_SWSX_DM nvarchar(255) null,
    XYBZ nvarchar(255) null,
    YXBZ nvarchar(255) null,
    PRINT_JSP nvarchar(255) null,
    VIEW_JSP nvarchar(255) null,
    COPY_BZ nvarchar(255) null,
    COPY_JSP nvarchar(255) null,
    CYSXBZ nvarchar(255) null,
    SLSWSX_DM nvarchar(255) null,
    LJDZ nvarchar(255) null,
    YSHBZ nvarchar(255) null,
    JSBZ nvarchar(255) null,
    XSD_ID nvarchar(255) null,
    ZDDR nvarchar(255) null,
    DRRY nvarchar(255) null,
    ZG_XTGNDM nvarchar(255) null,
    ZG_XTGNMC nvarchar(255) null,
    WSBZ nvarchar(255) null,
    CFTJ nvarchar(255) null,
    TABLE_NAME nvarchar(255) null,
    APP_VIEW nvarchar(255) null,
    TSDXBZ nvarchar(255) null
);

-- The matter each business link serves (CenterBizThingsModel).
create table business_things (
    ID nvarchar(50) not null primary key,
    THINGS_UID int null,
    BUSINESS_UID int null
);
