-- Tables of the inventory data layer (SQL Server).

CREATE TABLE tbItem (
    ItemID bigint NOT NULL PRIMARY KEY,
    IncludeInForecast bit NOT NULL
)
GO

CREATE TABLE tbItemClass (
    ItemClassID bigint NOT NULL PRIMARY KEY,
    Description varchar(100) NULL
)
GO

CREATE TABLE tbSalesItemRecipe (
    SalesItemRecipeID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SalesItemID bigint NOT NULL,
    ItemID bigint NOT NULL
)
GO

CREATE TABLE tbTransactionSalesItem (
    TransactionSalesItemID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SystemTransactionID bigint NOT NULL
)
GO

CREATE TABLE tbTransactionSalesItemCost (
    TransactionSalesItemId bigint NOT NULL PRIMARY KEY,
    SalesCost money NULL
)
GO
