-- Seed of the POS host stand-in's store database: the host's own tables, with just the columns
-- that the add-in and QSRulesInterface read or write, and a little sample data.
CREATE TABLE Register (ID INT IDENTITY, Number SMALLINT, [Description] NVARCHAR(30), BatchNumber INT)
INSERT INTO Register (Number, [Description], BatchNumber) VALUES (1, 'Front counter', 1)

CREATE TABLE Cashier (ID INT IDENTITY, Number NVARCHAR(9), Name NVARCHAR(30), Password NVARCHAR(30), SecurityLevel SMALLINT, Privileges INT)
INSERT INTO Cashier (Number, Name, Password, SecurityLevel, Privileges) VALUES ('1', 'Administrator', 'admin', 10, 8388607)
INSERT INTO Cashier (Number, Name, Password, SecurityLevel, Privileges) VALUES ('2', 'Clerk', 'clerk', 2, 4)

CREATE TABLE Configuration (StoreID INT, StoreName NVARCHAR(50), StoreAddress1 NVARCHAR(50), StoreAddress2 NVARCHAR(50), StoreCity NVARCHAR(50), StoreState NVARCHAR(20), StoreCountry NVARCHAR(20), StoreZip NVARCHAR(15), StorePhone NVARCHAR(30), StoreFax NVARCHAR(30), StoreEmail NVARCHAR(255))
INSERT INTO Configuration VALUES (1, 'Corner Store', '12 Main Street', '', 'Springfield', 'IL', 'USA', '62701', '217-555-0100', '', 'store@example.com')

CREATE TABLE Tender (ID INT IDENTITY, Code NVARCHAR(17), [Description] NVARCHAR(25), TenderType INT)
INSERT INTO Tender (Code, [Description], TenderType) VALUES ('CASH', 'Cash', 1)
INSERT INTO Tender (Code, [Description], TenderType) VALUES ('MPS-VS', 'Visa', 3)
INSERT INTO Tender (Code, [Description], TenderType) VALUES ('MPS-MC', 'MasterCard', 3)
INSERT INTO Tender (Code, [Description], TenderType) VALUES ('MPS-DB', 'Debit', 4)

CREATE TABLE TenderEntry (ID INT IDENTITY, TransactionNumber INT, TenderID INT, [Description] NVARCHAR(25), Amount MONEY, AccountHolder NVARCHAR(50), CreditCardNumber NVARCHAR(25), CreditCardExpiration NVARCHAR(10), CreditCardApprovalCode NVARCHAR(20), [State] NVARCHAR(20), BatchNumber INT)

CREATE TABLE CustomButtons (ID INT IDENTITY, Number INT, Caption NVARCHAR(30), [Description] NVARCHAR(255), Command NVARCHAR(255), Style INT, UseMask BIT, MaskColor INT, Picture VARBINARY(MAX))

CREATE TABLE Receipt (ID INT IDENTITY, [Description] NVARCHAR(30), Title NVARCHAR(30), TemplateCancel NVARCHAR(MAX), TemplateDrop NVARCHAR(MAX), TemplateLayaway NVARCHAR(MAX), TemplatePayment NVARCHAR(MAX), TemplatePayout NVARCHAR(MAX), TemplateQuote NVARCHAR(MAX), TemplateReport NVARCHAR(MAX), TemplateSale NVARCHAR(MAX), TemplateWorkOrder NVARCHAR(MAX))
DECLARE @DOC NVARCHAR(MAX) SET @DOC = '<RECEIPT><FONT name="Normal"><NAME> "Arial" </NAME><SIZE> 8 </SIZE></FONT><SUB name="Header"><TABLE><ROW> Store.Name </ROW></TABLE></SUB><DOCUMENT><CALL> "Header" </CALL></DOCUMENT></RECEIPT>'
INSERT INTO Receipt ([Description], Title, TemplateCancel, TemplateDrop, TemplateLayaway, TemplatePayment, TemplatePayout, TemplateQuote, TemplateReport, TemplateSale, TemplateWorkOrder) VALUES ('Receipt 40 column', 'Receipt', @DOC, '', @DOC, @DOC, '', @DOC, '', @DOC, @DOC)

CREATE TABLE ItemTax (ID INT IDENTITY, Code NVARCHAR(17), [Description] NVARCHAR(30), Percentage MONEY)
INSERT INTO ItemTax (Code, [Description], Percentage) VALUES ('STD', 'Standard rate', 8)
INSERT INTO ItemTax (Code, [Description], Percentage) VALUES ('FOOD', 'Food', 2)
INSERT INTO ItemTax (Code, [Description], Percentage) VALUES ('EXEMPT', 'Exempt', 0)

CREATE TABLE Item (ID INT IDENTITY, ItemLookupCode NVARCHAR(25), [Description] NVARCHAR(30), SubDescription1 NVARCHAR(30), SubDescription2 NVARCHAR(30), SubDescription3 NVARCHAR(30), ExtendedDescription NVARCHAR(MAX), Price MONEY, MSRP MONEY, TaxID INT, FoodStampable BIT, Weight FLOAT)
INSERT INTO Item (ItemLookupCode, [Description], SubDescription1, SubDescription2, SubDescription3, ExtendedDescription, Price, MSRP, TaxID, FoodStampable, Weight) VALUES ('COFFEE1', 'Coffee beans', 'Dark roast', '1 lb', '', 'Whole beans, dark roast', 12.50, 14.00, 2, 1, 1.0)
INSERT INTO Item (ItemLookupCode, [Description], SubDescription1, SubDescription2, SubDescription3, ExtendedDescription, Price, MSRP, TaxID, FoodStampable, Weight) VALUES ('MUG1', 'Mug', 'White', '12 oz', '', 'Ceramic mug', 8.00, 9.00, 1, 0, 0.8)

CREATE TABLE ReasonCode (ID INT IDENTITY, Code NVARCHAR(17), [Description] NVARCHAR(30), Type INT)
INSERT INTO ReasonCode (Code, [Description], Type) VALUES ('RESALE', 'Bought for resale', 5)
INSERT INTO ReasonCode (Code, [Description], Type) VALUES ('CHARITY', 'Charity', 5)

CREATE TABLE Customer (ID INT IDENTITY, AccountNumber NVARCHAR(20), FirstName NVARCHAR(30), LastName NVARCHAR(50), Title NVARCHAR(20), Company NVARCHAR(50), Address NVARCHAR(50), Address2 NVARCHAR(50), City NVARCHAR(50), State NVARCHAR(20), Zip NVARCHAR(15), Country NVARCHAR(20), PhoneNumber NVARCHAR(30), FaxNumber NVARCHAR(30), EmailAddress NVARCHAR(255), CustomText1 NVARCHAR(30), CustomText2 NVARCHAR(30), CustomText3 NVARCHAR(30), CustomText4 NVARCHAR(30), CustomText5 NVARCHAR(30), CustomNumber1 FLOAT, CustomNumber2 FLOAT, CustomNumber3 FLOAT, CustomNumber4 FLOAT, CustomNumber5 FLOAT, CustomDate1 DATETIME, CustomDate2 DATETIME, CustomDate3 DATETIME, CustomDate4 DATETIME, CustomDate5 DATETIME, PrimaryShipToID INT)
INSERT INTO Customer (AccountNumber, FirstName, LastName, Title, Company, Address, Address2, City, State, Zip, Country, PhoneNumber, FaxNumber, EmailAddress, CustomText1, CustomText2, CustomText3, CustomText4, CustomText5, CustomNumber1, CustomNumber2, CustomNumber3, CustomNumber4, CustomNumber5, CustomDate1, CustomDate2, CustomDate3, CustomDate4, CustomDate5, PrimaryShipToID)
    VALUES ('C1001', 'Ann', 'Baker', 'Ms.', 'Baker Ltd', '5 Oak Road', '', 'Springfield', 'IL', '62702', 'USA', '217-555-0111', '', 'ann@example.com', '', '', '', '', '', 0, 0, 0, 0, 0, '2020/01/01', '2020/01/01', '2020/01/01', '2020/01/01', '2020/01/01', 1)

CREATE TABLE ShipTo (ID INT IDENTITY, CustomerID INT, Name NVARCHAR(50), Company NVARCHAR(50), Address NVARCHAR(50), Address2 NVARCHAR(50), City NVARCHAR(50), State NVARCHAR(20), Zip NVARCHAR(15), Country NVARCHAR(20), PhoneNumber NVARCHAR(30), FaxNumber NVARCHAR(30), EmailAddress NVARCHAR(255))
INSERT INTO ShipTo (CustomerID, Name, Company, Address, Address2, City, State, Zip, Country, PhoneNumber, FaxNumber, EmailAddress) VALUES (1, 'Ann Baker', 'Baker Ltd', '9 Mill Lane', 'Unit 2', 'Peoria', 'IL', '61602', 'USA', '309-555-0122', '', 'shipping@example.com')
