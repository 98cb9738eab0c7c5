/*
 * Reads and writes rows of the admin table. Every method builds a SQL text command with typed
 * SqlParameters and runs it through SQLServerHepler against Config.getConnectionString().
 * Passwords are stored and compared as the MD5 hash from HashPasswordForStoringInConfigFile of the
 * trimmed, lower-cased text. Insert, both password updates, Login and CreateDefualtAdmin must keep
 * that same normalization, or stored hashes stop matching. The protected overrides give the
 * SQLDataHandler base class the table, key and editable column names, which Pageing and
 * SelectEditItem use through PageInfo and SelectItem.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web.Security;


namespace RecordDataService
{
    public class Admin_Service : DataAccessHelper.SQLDataHandler
    {
        #region 添加管理员
        /// <summary>
        /// 添加管理员
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="adminName">管理员姓名</param>
        /// <param name="note">备注</param>
        /// <param name="islogin">是否登录（1在线，0不在线）</param>
        /// <param name="cdate">创建日期</param>
        /// <returns>执行成功返回真、失败返回假</returns>
        public bool Insert(object username, object password, object adminName, object note, object islogin, object isSystemAdmin, object cdate)
        {
            // Each parameter fills the column of the same name; islogin and isSystemAdmin are bit
            // columns, so callers pass bool or 0/1 values.
            string strsql = @" INSERT INTO [admin] ([username], [password], [adminName], [note], [islogin], [isSystemAdmin], [cdate]) VALUES (@username, @password, @adminName, @note, @islogin, @isSystemAdmin, @cdate)";
            SqlParameter param1 = new SqlParameter("@username", SqlDbType.VarChar);
            param1.Value = username;

            SqlParameter param2 = new SqlParameter("@password", SqlDbType.VarChar);
            // The password is trimmed and lower-cased before hashing, so "  Secret " and "SECRET"
            // give the same hash, and Login applies the same steps.
            param2.Value = FormsAuthentication.HashPasswordForStoringInConfigFile(password.ToString().Trim().ToLower(), "MD5");

            SqlParameter param3 = new SqlParameter("@adminName", SqlDbType.VarChar);
            param3.Value = adminName;

            SqlParameter param4 = new SqlParameter("@note", SqlDbType.VarChar);
            param4.Value = note;

            SqlParameter param5 = new SqlParameter("@islogin", SqlDbType.Bit);
            param5.Value = islogin;

            SqlParameter param6 = new SqlParameter("@isSystemAdmin", SqlDbType.Bit);
            param6.Value = isSystemAdmin;
            SqlParameter param7 = new SqlParameter("@cdate", SqlDbType.DateTime);
            param7.Value = cdate;



            // ExecuteNonQuery yields the affected row count, so success means at least one row was
            // inserted.
            int i = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strsql, new SqlParameter[] { param1, param2, param3, param4, param5, param6, param7 });
            if (i > 0)
            {
                return true;
            }
            return false;
        }
        #endregion


        #region 修改管理员（修改备注）
        /// <summary>
        /// 修改管理员
        /// </summary>
        /// <param name="note">备注</param>
        /// <param name="username">用户名</param>
        public bool Update(object note, object username)
        {
            // Changes only the note; returns false when no row has this username.
            string strsql = @" UPDATE [admin] SET [note] = @note WHERE [username] = @username";
            SqlParameter param1 = new SqlParameter("@note", SqlDbType.VarChar);
            param1.Value = note;

            SqlParameter param2 = new SqlParameter("@username", SqlDbType.VarChar);
            param2.Value = username;


            int i = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strsql, new SqlParameter[] { param1, param2 });
            if (i > 0)
            {
                return true;
            }
            return false;
        }

        public bool Update(object password, object note, object username)
        {
            // This overload also replaces the password, hashed the same way as in Insert.
            string strsql = @" UPDATE [admin] SET [password]=@password,[note] = @note WHERE [username] = @username";
            SqlParameter param1 = new SqlParameter("@note", SqlDbType.VarChar);
            param1.Value = note;

            SqlParameter param2 = new SqlParameter("@username", SqlDbType.VarChar);
            param2.Value = username;

            SqlParameter param3 = new SqlParameter("@password", SqlDbType.VarChar);
            param3.Value = FormsAuthentication.HashPasswordForStoringInConfigFile(password.ToString().Trim().ToLower(), "MD5");



            // SqlClient binds parameters by name, so the array order does not have to follow the
            // SQL text.
            int i = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strsql, new SqlParameter[] { param3, param1, param2 });
            if (i > 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region 管理员登录
        /// <summary>
        /// 管理员登录
        /// </summary>
        public DataRow Login(object SysUserUser, object SysUserPass)
        {
           // A row matches only when both the lower-cased username and the hashed password are
           // equal to the stored values.
           string strsql = "SELECT [username], [isSystemAdmin],[islogin],[adminName] FROM [admin] where [username]=@username AND [password]=@password";
            SqlParameter param1=new SqlParameter("@username",SqlDbType.NVarChar);
            param1.Value = SysUserUser.ToString().Trim().ToLower();
            SqlParameter param2 = new SqlParameter("@password", SqlDbType.NVarChar);
            param2.Value = FormsAuthentication.HashPasswordForStoringInConfigFile(SysUserPass.ToString().Trim().ToLower(), "MD5");
            DataTable dt = DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, strsql,new SqlParameter[]{param1,param2});
            // Only the first matching row is returned, and null means the login failed, so callers
            // must check for null.
            if (dt.Rows.Count > 0)
                return dt.Rows[0];
            return null;
        }
        #endregion
        #region 更改密码
        public bool UpdatePassword(string newPassword, string username)
        {
            string strsql = " UPDATE [admin] SET [password] = @password WHERE [username] = @username";

            SqlParameter param1 = new SqlParameter("@username", SqlDbType.NVarChar);
            param1.Value = username.ToString().Trim().ToLower();
            SqlParameter param2 = new SqlParameter("@password", SqlDbType.NVarChar);
            param2.Value = FormsAuthentication.HashPasswordForStoringInConfigFile(newPassword.ToString().Trim().ToLower(), "MD5");
            int i = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strsql, new SqlParameter[] { param2, param1 });
            if (i > 0) return true;
            return false;
        }

        #endregion
        #region 指定称是否登录
        /// <summary>
        /// Counts admin rows with this username and returns true when there is at least one; the
        /// islogin column is not read.
        /// </summary>
        public bool isLogin(object sysUser)
        {
            string strsql = "Select Count(*) From admin where [username]=@username";
            SqlParameter param1 = new SqlParameter("@username", SqlDbType.NVarChar);
            param1.Value = sysUser;
            int i = Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, strsql,new SqlParameter[]{param1}));
            if (i > 0) return true;
            return false;
        }
        #endregion

        #region 判断用户名是否存在
        public bool isExistUserName(string username)
        {
            // The query returns a single 1 only when a matching row exists, and otherwise returns
            // no row at all. The check relies on the helper returning null in that case.
            string strsql = "Select 1  where exists (Select * From admin where username=@username )";
            SqlParameter param1 = new SqlParameter("@username", SqlDbType.VarChar);
            param1.Value = username;

            Object s = DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, strsql,new SqlParameter[]{param1});
            if (s != null)
            {
                return true;
            }
            else return false;
        }
        #endregion






        #region 用户分页
  

        public System.Data.DataTable Pageing(int pageindex, int pagesize, out int count)
        {
            // Limits paging to rows whose isSystemAdmin bit is false, so system administrators are
            // left out of the list.
            SqlParameter[] sqlParameters = new SqlParameter[1];
            SqlParameter param1 = new SqlParameter("@isSystemAdmin", SqlDbType.Bit);
            param1.Value = false;
            sqlParameters[0] = param1;
            // The column list, the two ordering strings, the filter and its parameters go to the
            // base PageInfo, which also fills count.
            DataTable dt = this.PageInfo(pageindex, pagesize, "[username], [adminName], [note], [islogin], [cdate]", "cdate desc, username desc ", "cdate,username ", "[isSystemAdmin]=@isSystemAdmin", sqlParameters, out count);
            if (dt.Rows.Count > 0)
            {
                // Sorting DefaultView changes only what views bound to it show; dt.Rows keeps the
                // order PageInfo returned.
                dt.DefaultView.Sort = "cdate desc,username desc";
            }

            return dt;
        }
        #endregion











        #region 支持数据维护模块需要的方法
        /// <summary>
        /// These overrides tell the base class to use the admin table keyed by the VarChar username
        /// column, with note as the only editable column.
        /// </summary>
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }

        protected override string DataFrom()
        {
            return "admin";
        }

        protected override string DataKey()
        {
            return "username";
        }

        protected override string DataTableName()
        {
            return "admin";
        }

        protected override string EditColumns()
        {
            return "[note]";
        }

        protected override System.Data.SqlDbType KeyType()
        {
            return System.Data.SqlDbType.VarChar;
        }
        /// <summary>
        /// Loads the row whose key equals editID, limited to the columns from EditColumns(), which
        /// here is only note.
        /// </summary>
        public DataRow SelectEditItem(string editID)
        {
            return this.SelectItem(editID, EditColumns());
        }
        #endregion














        public bool ToggleLogin(string username)
        {
            // The subquery reads the user's current islogin bit, and ~ inverts it: 1 becomes 0 and
            // 0 becomes 1. Returns false when the username does not exist.
            string strsql = "Update admin set islogin=~(Select islogin From admin where username=@username ) where username=@username ";
            SqlParameter param1 = new SqlParameter("@username", SqlDbType.VarChar);
            param1.Value = username;
            int i = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strsql, new SqlParameter[] { param1 });
            if (i > 0)
            {
                return true;
            }
            else return false;

        }




        /// <summary>
        /// 创建默认管理员
        /// </summary>
        public bool CreateDefualtAdmin(string UserName, string Password)
        {
            // Renames the row whose username is the literal 'admin' and sets its password. Once it
            // has run with a different name, no 'admin' row remains, and a later call returns
            // false.
            string strsql = " UPDATE [admin] SET [password] = @password,[username] = @username  WHERE [username] = 'admin'";

            SqlParameter param1 = new SqlParameter("@username", SqlDbType.NVarChar);
            // The new username is lower-cased, matching how Login lower-cases its input; for
            // example, " Root " is stored as "root".
            param1.Value = UserName.ToString().Trim().ToLower();
            SqlParameter param2 = new SqlParameter("@password", SqlDbType.NVarChar);
            param2.Value = FormsAuthentication.HashPasswordForStoringInConfigFile(Password.ToString().Trim().ToLower(), "MD5");
            int i = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strsql, new SqlParameter[] { param2, param1 });
            if (i > 0) return true;
            return false;
        }
    }
}
