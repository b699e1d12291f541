-- The database of the monthly stock count page, with sample data dated from today.
DROP DATABASE IF EXISTS pos;
CREATE DATABASE pos CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'pos'@'127.0.0.1' IDENTIFIED BY 'pos';
GRANT ALL ON pos.* TO 'pos'@'127.0.0.1';
USE pos;

CREATE TABLE LanguageFormat (LangID INT PRIMARY KEY, CultureString VARCHAR(20), MaterialQtyFormat VARCHAR(20), FullDateFormat VARCHAR(30));
CREATE TABLE ProgramPropertyValue (ProgramTypeID INT, PropertyID INT, PropertyValue VARCHAR(50), PRIMARY KEY (ProgramTypeID, PropertyID));
CREATE TABLE Inventory (InventoryID INT PRIMARY KEY, InventoryName VARCHAR(100));
CREATE TABLE StaffRoleInventory (StaffRoleID INT, DocumentTypeID INT, InventoryID INT);
-- MovementInStock: 1 adds to stock, -1 takes from it, 0 moves none
CREATE TABLE DocumentType (DocumentTypeID INT PRIMARY KEY, DocumentTypeName VARCHAR(50), MovementInStock INT);
-- StockCountUnitRatio: units of UnitName in one StockCountUnitName
CREATE TABLE Materials (MaterialID INT PRIMARY KEY, MaterialCode VARCHAR(20), MaterialName VARCHAR(100), UnitName VARCHAR(20), StockCountUnitName VARCHAR(20), StockCountUnitRatio DECIMAL(18,4) NOT NULL DEFAULT 1);
-- ShopID: the inventory; DocumentStatus: 1 working, 2 approved
CREATE TABLE Document (DocumentID INT, ShopID INT, DocumentTypeID INT, DocumentStatus INT, DocumentDate DATE, PRIMARY KEY (DocumentID, ShopID));
-- For a stock count (type 7): ProductDiscount is the stock, ProductAmount the count (-1 not counted)
CREATE TABLE DocDetail (DocumentID INT, ShopID INT, ProductID INT, ProductAmount DECIMAL(18,4), ProductDiscount DECIMAL(18,4), UnitName VARCHAR(20));
CREATE TABLE DocDetailTemp LIKE DocDetail;

INSERT INTO LanguageFormat VALUES (1, 'en-US', '#,##0.00', 'dd MMMM yyyy'), (2, 'th-TH', '#,##0.00', 'dd MMMM yyyy');
INSERT INTO ProgramPropertyValue VALUES (3, 22, '1');
INSERT INTO Inventory VALUES (1, 'Main Store'), (2, 'Kitchen');
INSERT INTO StaffRoleInventory VALUES (1, 7, 1), (1, 7, 2), (2, 7, 1);
INSERT INTO DocumentType VALUES (1, 'Receive', 1), (2, 'Issue', -1), (7, 'Stock Count', 0), (10, 'Transfer Stock', 0);
INSERT INTO Materials VALUES (1, 'M001', 'Coffee Beans', 'g', 'kg', 1000), (2, 'M002', 'Milk', 'ml', 'l', 1000), (3, 'M003', 'Cups', 'pc', 'box', 50);
SET @lastMonth = DATE_FORMAT(CURDATE() - INTERVAL 1 MONTH, '%Y-%m-01');
INSERT INTO Document VALUES (1, 1, 1, 2, @lastMonth), (2, 1, 2, 2, @lastMonth + INTERVAL 9 DAY), (3, 1, 7, 1, LAST_DAY(@lastMonth));
INSERT INTO DocDetail VALUES (1, 1, 1, 5000, 0, 'g'), (1, 1, 2, 12000, 0, 'ml'), (1, 1, 3, 200, 0, 'pc'),
    (2, 1, 1, 1500, 0, 'g'), (2, 1, 2, 2000, 0, 'ml'), (2, 1, 3, 50, 0, 'pc'),
    (3, 1, 1, 3.2, 3.5, 'kg'), (3, 1, 2, -1, 10, 'l'), (3, 1, 3, 3, 3, 'box');
