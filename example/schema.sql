-- The example database for the SQL Server stand-in (stubs/SqlServer).
CREATE TABLE dbo.Customer (
    CustomerId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(100) NOT NULL,
    Email varchar(200) NULL,
    IsActive bit NOT NULL,
    CreatedAt datetime NOT NULL,
    CreditLimit decimal(10,2) NULL,
    BirthDate date NULL,
    CallAfter time NULL
);

CREATE TABLE dbo.Product (
    ProductId int IDENTITY(1,1) NOT NULL,
    Code char(8) NOT NULL,
    Title nvarchar(200) NOT NULL,
    Price money NOT NULL,
    Stock smallint NULL,
    CONSTRAINT PK_Product PRIMARY KEY (ProductId)
);

CREATE TABLE dbo.OrderLine (
    OrderId int NOT NULL,
    LineNumber int NOT NULL,
    ProductId int NOT NULL REFERENCES dbo.Product (ProductId),
    Quantity int NOT NULL,
    Discount float NULL,
    Note nvarchar(max) NULL,
    CONSTRAINT PK_OrderLine PRIMARY KEY (OrderId, LineNumber)
);
