-- Tables of MireTec.DAL; column names follow the entities' properties (PostgreSQL folds them to lower case).
CREATE TABLE category (
    Id serial PRIMARY KEY,
    Name text,
    IdParent integer REFERENCES category (Id),
    Active boolean,
    DateCreate timestamp,
    DateUpdate timestamp
);

CREATE TABLE producttype (
    Id serial PRIMARY KEY,
    Name text,
    Active boolean,
    DateCreate timestamp,
    DateUpdate timestamp
);

CREATE TABLE newscategory (
    Id serial PRIMARY KEY,
    Name text,
    IdParent integer REFERENCES newscategory (Id),
    Active boolean,
    DateCreate timestamp,
    DateUpdate timestamp
);

CREATE TABLE users (
    UserId serial PRIMARY KEY,
    Username text NOT NULL UNIQUE,
    Password text,
    FirstName text,
    LastName text,
    Email text,
    Address text,
    PhoneNo text,
    Company text,
    LanguageAbbreviation text
);

-- Products are deleted softly (IsDeleted), so their category and type may go while they keep the Ids.
CREATE TABLE product (
    Id serial PRIMARY KEY,
    SerialNumber text,
    IdCategory integer,
    Type integer,
    Quantity integer,
    QuantitySaled integer,
    Viewer integer,
    UserId integer,
    Price double precision,
    Description text,
    Sort integer,
    Active boolean,
    IsHot boolean,
    IsSale boolean,
    IsNew boolean,
    DateCreate timestamp,
    DateUpdate timestamp,
    IsDeleted boolean NOT NULL DEFAULT false
);

CREATE TABLE productimage (
    Id serial PRIMARY KEY,
    IdProduct integer NOT NULL REFERENCES product (Id),
    Image text,
    Avatar boolean,
    DateCreate timestamp,
    DateUpdate timestamp
);

CREATE TABLE news (
    Id serial PRIMARY KEY,
    IdNewsCategory integer REFERENCES newscategory (Id),
    Title text,
    Content text,
    Image text,
    AttachedFile text,
    Active boolean,
    IsHot boolean,
    DateCreate timestamp,
    DateUpdate timestamp
);

CREATE TABLE module (
    Id integer PRIMARY KEY,
    Name text,
    Content text,
    DateCreate timestamp,
    DateUpdate timestamp
);

CREATE TABLE sliderpartner (
    Id serial PRIMARY KEY,
    Name text,
    Image text,
    Active boolean
);

CREATE TABLE config (
    Id text PRIMARY KEY,
    Value text
);

CREATE TABLE imageconfig (
    Id serial PRIMARY KEY,
    Key text NOT NULL,
    Module text NOT NULL,
    Width integer,
    Height integer,
    IsRatio boolean,
    UNIQUE (Key, Module)
);
