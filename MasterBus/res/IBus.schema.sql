-- rebuild: cd MasterBus/res && rm -f IBus.dll && sqlite3 IBus.dll < IBus.schema.sql
-- INT / DATETIME where the code casts (int) / (DateTime); keys where the code writes with REPLACE.

-- 002 RecentLogin
CREATE TABLE recent_login (uname TEXT PRIMARY KEY, upwd TEXT, autologin INT, lastlogin DATETIME);
-- AppConfig.DefaultDbSettings (set.config DBSetTable, Simple.Config.SQLiteDBConnecter)
CREATE TABLE local_settings (Key TEXT PRIMARY KEY, Value TEXT);

-- 005 garden sync (GardenInfo, GradeInfo, ClassInfo, ClassTerm, ChildInfo, UserInfo); Classes/TClassRelat/Users also RecentLogin
CREATE TABLE Garden (ID INT PRIMARY KEY, Name TEXT, Change DATETIME);
CREATE TABLE Grades (ID INT PRIMARY KEY, GID INT, Name TEXT, Change DATETIME);
CREATE TABLE Classes (ID INT PRIMARY KEY, GID INT, tName TEXT, Stus INT, Change DATETIME);
CREATE TABLE TClassRelat (CID INT, UserID INT, PRIMARY KEY (CID, UserID));
CREATE TABLE Users (ID INT PRIMARY KEY, SchID INT, uName TEXT, RealName TEXT, Change DATETIME);
CREATE TABLE ClassTerms (ID INT PRIMARY KEY, CID INT, ModelID INT, Stus INT);
CREATE TABLE Children (ID INT PRIMARY KEY, CID INT, Name TEXT, Sex INT, GMobile TEXT, HeadPic TEXT, Change DATETIME);
-- 005 LoginInfo, FileStat
CREATE TABLE LoginStat (ChildID INT PRIMARY KEY, CID INT, CountTerm INT, CountIn30Day INT, CountIn7Day INT, LastIP TEXT, LastLoginTime DATETIME);
CREATE TABLE FileStat (UserID INT PRIMARY KEY, SchID INT, CountTerm INT, CountIn30Day INT, CountIn7Day INT, LastTime DATETIME);

-- 005 BusMail, MailTag
CREATE TABLE Msg (ID INT PRIMARY KEY, mType INT, Tit TEXT, Msg TEXT, Files TEXT, Sms INT, SendID INT, SendName TEXT, SendToIDs TEXT,
  SendToNames TEXT, Stus INT, Tag INT NOT NULL DEFAULT 0, SendTime DATETIME, Intime DATETIME, SchID INT, ClassID INT);
CREATE TABLE MsgRelat (UserID INT, MsgID INT, Stus INT, PRIMARY KEY (UserID, MsgID));
CREATE TABLE MsgTag (ID INT PRIMARY KEY, Tag TEXT, Change DATETIME, Intime DATETIME);

-- 005 RecordModel, RecordValue, RecordPage, ClassTerm.WriteChildValue
CREATE TABLE Model (ID INT PRIMARY KEY, MXML TEXT, Change DATETIME, Intime DATETIME);
CREATE TABLE RecordData (ChildID INT, CTID INT, MID INT, OID INT, Data TEXT, Stus INT, Change DATETIME, Intime DATETIME,
  PRIMARY KEY (ChildID, CTID, MID, OID));
