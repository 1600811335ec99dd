-- Stand-in for SQL Server: the schema and the fixed rows of the questionnaire database, loaded
-- into an in-memory SQLite database when the stand-in starts.
create table Projects (ProjectID integer primary key, ProjectName nvarchar(100));
create table Customers (CustomerID integer primary key, ProjectID int, DevelopTypeID int, CustomerName nvarchar(100));
create table QuestionSheetStatus (Status integer primary key, StatusName nvarchar(50));
create table QuestionSheetTypes (QuestionSheetType integer primary key, QuestionSheetTypeName nvarchar(50));

create table QuestionSheets (QuestionSheetID integer primary key autoincrement, ProjectID int, SheetSubject nvarchar(200),
  Description nvarchar(1000), DefaultUsing int, DateCreated datetime, QuestionSheetType int, SheetType int, OrderNo int,
  TotalPoint decimal(18,2), Status int, SystemOperateID int, Creater nvarchar(50), LastEditor nvarchar(50), LastEditTime datetime);
create table Questions (QuestionID integer primary key autoincrement, BusinessType int, QuestionTypeID int, QuestionText nvarchar(1000),
  QuestionType int, CreateDate datetime, RelationTable nvarchar(100), RelationField nvarchar(100), FieldType int,
  RelationPoint decimal(18,2), Status int, Description nvarchar(1000), QuestionAbbrText nvarchar(200), Creater nvarchar(50),
  LastEditor nvarchar(50), LastEditTime datetime, IsReferenced int);
create table QuestionSheetItems (ID integer primary key autoincrement, QuestionSheetID int, QuestionID int, OrderNo int,
  Status int, IsNullFlag int, IsReferenced int);
create table AnswerOptions (OptionID integer primary key autoincrement, QuestionID int, OptionText nvarchar(500), Checked int,
  RelationIndex int, RelationValue nvarchar(500), OptionAbbrText nvarchar(200), Status int, RelationPoint decimal(18,2),
  OrderNo int, RangeMin decimal(18,2), RangeMax decimal(18,2));
create table AnswerSheets (AnswerSheetID integer primary key autoincrement, QuestionSheetID int, ActivityID int,
  SheetSubject nvarchar(200), Description nvarchar(1000), AnswerDate datetime, CustomerID int, CustomerAnswerType int,
  TotalPoint decimal(18,2), FirstEditor nvarchar(50), LastEditor nvarchar(50), LastEditTime datetime);
create table AnswerSelects (SelectsID integer primary key autoincrement, AnswerQuestionID int, OptionID int, Checked int,
  OptionText nvarchar(500), AnswerSheetID int, ObtainPoint decimal(18,2));

create view vw_QuestionSheets as
  select s.*, p.ProjectName, t.StatusName, y.QuestionSheetTypeName from QuestionSheets s
  left join Projects p on p.ProjectID = s.ProjectID
  left join QuestionSheetStatus t on t.Status = s.Status
  left join QuestionSheetTypes y on y.QuestionSheetType = s.QuestionSheetType;
create view vw_Questions as
  select i.ID, i.QuestionSheetID, i.OrderNo, q.* from QuestionSheetItems i join Questions q on q.QuestionID = i.QuestionID;
create view vw_AnswerOptions as
  select o.*, i.QuestionSheetID from AnswerOptions o join QuestionSheetItems i on i.QuestionID = o.QuestionID;

insert into Projects values (1, 'Spring campaign'), (2, 'Autumn campaign');
insert into Customers values (1, 1, 1, 'Customer A'), (2, 1, 1, 'Customer B'), (3, 1, 2, 'Customer C'), (4, 2, 1, 'Customer D'), (5, 1, 1, 'Customer E');
insert into QuestionSheetStatus values (0, 'Draft'), (1, 'Published'), (2, 'Closed');
insert into QuestionSheetTypes values (1, 'Survey'), (2, 'Call');
