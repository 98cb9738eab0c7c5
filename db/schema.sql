-- Teacher records: SQL Server schema.
CREATE TABLE [admin] (
    [username] varchar(50) NOT NULL PRIMARY KEY,
    [password] varchar(50) NOT NULL,
    [adminName] varchar(50) NULL,
    [note] varchar(200) NULL,
    [islogin] bit NOT NULL DEFAULT ((1)),
    [isSystemAdmin] bit NOT NULL DEFAULT ((0)),
    [cdate] datetime NOT NULL DEFAULT (getdate())
)
GO
CREATE TABLE [School_Classify] (
    [sc_id] int IDENTITY(1,1) PRIMARY KEY,
    [sc_name] varchar(50) NOT NULL,
    [sc_sort] int NOT NULL DEFAULT ((0)),
    [sc_show] bit NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [School] (
    [sl_id] int IDENTITY(1,1) PRIMARY KEY,
    [sl_scid] int NOT NULL,
    [sl_name] varchar(100) NOT NULL,
    [sl_sort] int NOT NULL DEFAULT ((0)),
    [sl_show] bit NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [School_Year] (
    [sy_id] int IDENTITY(1,1) PRIMARY KEY,
    [sy_name] varchar(50) NOT NULL,
    [sy_sort] int NOT NULL DEFAULT ((0)),
    [sy_show] bit NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [Term] (
    [tm_id] int IDENTITY(1,1) PRIMARY KEY,
    [tm_name] varchar(50) NOT NULL,
    [tm_sort] int NOT NULL DEFAULT ((0)),
    [tm_show] bit NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [Grade] (
    [ge_id] int IDENTITY(1,1) PRIMARY KEY,
    [ge_name] varchar(50) NOT NULL,
    [ge_sort] int NOT NULL DEFAULT ((0)),
    [ge_show] bit NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [Subject] (
    [st_id] int IDENTITY(1,1) PRIMARY KEY,
    [st_name] varchar(50) NOT NULL,
    [st_sort] int NOT NULL DEFAULT ((0)),
    [st_show] bit NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [Exam_Type] (
    [et_id] int IDENTITY(1,1) PRIMARY KEY,
    [et_name] varchar(50) NOT NULL,
    [et_sort] int NOT NULL DEFAULT ((0)),
    [et_show] bit NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [Degree] (
    [de_id] int IDENTITY(1,1) PRIMARY KEY,
    [de_name] varchar(50) NOT NULL,
    [de_sort] int NOT NULL DEFAULT ((0)),
    [de_show] bit NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [Major] (
    [mr_id] int IDENTITY(1,1) PRIMARY KEY,
    [mr_name] varchar(50) NOT NULL,
    [mr_sort] int NOT NULL DEFAULT ((0)),
    [mr_show] bit NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [Title] (
    [te_id] int IDENTITY(1,1) PRIMARY KEY,
    [te_name] varchar(50) NOT NULL,
    [te_sort] int NOT NULL DEFAULT ((0)),
    [te_show] bit NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [School_User] (
    [ur_id] varchar(50) NOT NULL PRIMARY KEY,
    [ur_school] int NOT NULL,
    [ur_username] varchar(50) NOT NULL,
    [ur_password] varchar(50) NOT NULL,
    [ur_cdate] datetime NULL DEFAULT (getdate()),
    [ur_note] varchar(200) NULL,
    [ur_login] bit NOT NULL DEFAULT ((1))
)
GO
CREATE TABLE [TeacherBasic] (
    [tb_id] varchar(50) NOT NULL PRIMARY KEY,
    [tb_school] int NOT NULL,
    [tb_name] varchar(50) NOT NULL,
    [tb_sex] bit NULL,
    [tb_birth] datetime NULL,
    [tb_nation] varchar(50) NULL,
    [tb_idNumber] varchar(50) NULL,
    [tb_entryDegree] varchar(50) NULL,
    [tb_eg_school] varchar(100) NULL,
    [tb_FinalDegree] varchar(50) NULL,
    [tb_fg_school] varchar(100) NULL,
    [tb_e_major] varchar(50) NULL,
    [tb_e_major2] varchar(50) NULL,
    [tb_f_major] varchar(50) NULL,
    [tb_workTime] int NULL,
    [tb_title] int NULL,
    [tb_state] int NOT NULL DEFAULT ((0)),
    [tb_note] varchar(500) NULL,
    [tb_idate] datetime NOT NULL DEFAULT (getdate())
)
GO
CREATE TABLE [TeacherBasicRecycleBin] (
    [tb_id] varchar(50) NOT NULL PRIMARY KEY,
    [tb_school] int NOT NULL,
    [tb_name] varchar(50) NOT NULL,
    [tb_sex] bit NULL,
    [tb_birth] datetime NULL,
    [tb_nation] varchar(50) NULL,
    [tb_idNumber] varchar(50) NULL,
    [tb_entryDegree] varchar(50) NULL,
    [tb_eg_school] varchar(100) NULL,
    [tb_FinalDegree] varchar(50) NULL,
    [tb_fg_school] varchar(100) NULL,
    [tb_e_major] varchar(50) NULL,
    [tb_e_major2] varchar(50) NULL,
    [tb_f_major] varchar(50) NULL,
    [tb_workTime] int NULL,
    [tb_title] int NULL,
    [tb_state] int NOT NULL DEFAULT ((0)),
    [tb_note] varchar(500) NULL,
    [tb_idate] datetime NULL DEFAULT (getdate()),
    [tb_rdate] datetime NOT NULL DEFAULT (getdate())
)
GO
CREATE TABLE [TeacherPerformance] (
    [tp_id] varchar(50) NOT NULL PRIMARY KEY,
    [tp_tbid] varchar(50) NOT NULL,
    [tp_syid] int NOT NULL,
    [tp_term] int NOT NULL,
    [tp_slid] int NOT NULL,
    [tp_scid] int NOT NULL,
    [tp_geid] int NOT NULL,
    [tp_class] varchar(50) NULL,
    [tp_studNumber] int NULL,
    [tp_stid] int NOT NULL,
    [tp_avg] float NULL,
    [tp_pass] float NULL,
    [tp_er] float NULL,
    [tp_etid] int NOT NULL,
    [tp_idate] datetime NOT NULL DEFAULT (getdate()),
    [tp_user] varchar(50) NULL
)
GO
CREATE TABLE [TeacherPerformanceRecycleBin] (
    [tp_id] varchar(50) NOT NULL PRIMARY KEY,
    [tp_tbid] varchar(50) NOT NULL,
    [tp_syid] int NOT NULL,
    [tp_term] int NOT NULL,
    [tp_slid] int NOT NULL,
    [tp_scid] int NOT NULL,
    [tp_geid] int NOT NULL,
    [tp_class] varchar(50) NULL,
    [tp_studNumber] int NULL,
    [tp_stid] int NOT NULL,
    [tp_avg] float NULL,
    [tp_pass] float NULL,
    [tp_er] float NULL,
    [tp_etid] int NOT NULL,
    [tp_idate] datetime NULL,
    [tp_user] varchar(50) NULL,
    [tp_rdate] datetime NOT NULL DEFAULT (getdate())
)
GO
-- Licence tables: kept empty.
CREATE TABLE [BS_Register] (
    [MAC] varchar(100) NOT NULL,
    [MACCode] varchar(100) NOT NULL,
    [HIDCode] varchar(100) NOT NULL,
    [EndTime] varchar(50) NULL
)
GO
CREATE TABLE [BS_CreateNewID] (
    [StrDate] varchar(20) NULL,
    [IntDate] varchar(20) NULL,
    [CurValue] varchar(50) NULL
)
GO
-- The default admin account (password "admin", stored as Admin_Service hashes it: MD5, upper-case hex).
INSERT INTO [admin] ([username], [password], [adminName], [note], [islogin], [isSystemAdmin], [cdate])
VALUES ('admin', '21232F297A57A5A743894A0E4A801FC3', '系统管理员', '', 1, 1, getdate())
GO
