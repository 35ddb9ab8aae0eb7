create table tDb (
    iDbVersion int,
    Version nvarchar(50),
    iLangId int not null default (0)
);
insert into tDb (iDbVersion, iLangId) values (1, 0);

create table tPerson (
    iPersonId int identity(1,1) constraint PK_tPerson_iPersonId primary key clustered,
    sPersonName nvarchar(255) not null,
    bPersonSystem bit not null default (0)
);
insert into tPerson (sPersonName, bPersonSystem) values ('System', 1);
