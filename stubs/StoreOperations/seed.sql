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
