-- A tenant's database: the tables that the data service's models in this library read and write.
-- Plain SQL that both SQL Server and SQLite accept.

-- Settings (SystemConfigModel).
create table [system] (
    [KEY] nvarchar(50) not null primary key,
    VALUE nvarchar(255) null,
    MEMO nvarchar(255) null,
    GROUP_ID nvarchar(50) null
);

-- Counters (WindowInfoModel).
create table [window] (
    UID int not null primary key,
    NAME nvarchar(20) null,
    LED_ADDRESS nvarchar(50) null,
    LED_TEXT nvarchar(50) null,
    ENABLED tinyint null
);

-- Businesses; the data service's own models hold the rest of their columns.
create table [business] (
    UID int not null primary key
);

-- The businesses each counter serves, in PRIORITY order.
create table [window_business] (
    WIN_UID int not null,
    BIZ_UID int not null,
    PRIORITY int null,
    primary key (WIN_UID, BIZ_UID)
);

-- The last status each counter reported (WindowStatusModel).
create table window_status (
    WIN_UID int not null primary key,
    EMP_UID int null,
    STATUS int null,
    PC_NAME nvarchar(100) null,
    CLIENT_VER nvarchar(20) null,
    UPDATE_TIME datetime null
);
