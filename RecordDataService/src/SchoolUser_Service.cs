/*
 * Manages rows of the School_User table in SQL Server: login checks, inserts and updates, username
 * clash checks, paged searches joined to School, and toggling of the ur_login flag. Passwords are
 * trimmed and encrypted with the shared keys before they are written or compared, so stored values
 * are ciphertext and the clear text never reaches a query. Each public method builds SqlParameter
 * objects and runs one statement through SQLServerHepler with the configured connection string.
 * The protected overrides describe the table, key and join to the SQLDataHandler base, whose
 * PageInfo and SelectItem serve the paging, search and edit-item reads.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using DataAccessHelper;
using System.Text;

namespace RecordDataService
{
    public class SchoolUser_Service : SQLDataHandler
    {
        // An all-zero key is a weak TripleDES key that Encrypt refuses; the project's own default key is used.
        private static readonly byte[] keys = EncryptString.defaultKey;

        /// <summary>
        /// Turns a stored ur_password value back into clear text with the same keys that Login,
        /// Insert, Update and UpdatePassword use to encrypt, so stored passwords can be read back,
        /// not just compared.
        /// </summary>
        public static string DecryptPasss(string pass)
        {
            return EncryptString.Decrypt(pass, keys);
        }
        public DataRow Login(object username, object password)
        {
            SqlParameter param_ur_username = new SqlParameter("@ur_username", SqlDbType.VarChar);
            param_ur_username.Value = username;
            SqlParameter param_ur_password = new SqlParameter("@ur_password", SqlDbType.VarChar);
            // The typed password is trimmed and encrypted, and the query matches it against the
            // stored ciphertext, so a match depends on Encrypt giving the same text for the same
            // input and keys; a null password throws at ToString before any query runs.
            param_ur_password.Value = EncryptString.Encrypt(password.ToString().Trim(), keys);
            // Only id, login flag, username and school come back; the password column is never
            // returned to the caller.
            string commandText = "Select [ur_id],[ur_login],[ur_username],[ur_school] From School_User where  ur_username=@ur_username AND ur_password=@ur_password ";
            return SQLServerHepler.DataRow(Config.getConnectionString(), CommandType.Text, commandText, new SqlParameter[] { param_ur_username, param_ur_password });
        }
        public bool Insert(object ur_id, object ur_school, object ur_username, object ur_password, object ur_cdate, object ur_note)
		{
			string commandText = " INSERT INTO [School_User] ([ur_id], [ur_school], [ur_username], [ur_password], [ur_cdate], [ur_note]) VALUES (@ur_id, @ur_school, @ur_username, @ur_password, @ur_cdate, @ur_note)";
            System.Data.SqlClient.SqlParameter param_ur_id = new System.Data.SqlClient.SqlParameter("@ur_id", System.Data.SqlDbType.VarChar);
			param_ur_id.Value = ur_id;
            System.Data.SqlClient.SqlParameter param_ur_school = new System.Data.SqlClient.SqlParameter("@ur_school", System.Data.SqlDbType.Int);
			param_ur_school.Value = ur_school;
            System.Data.SqlClient.SqlParameter param_ur_username = new System.Data.SqlClient.SqlParameter("@ur_username", System.Data.SqlDbType.VarChar);
			param_ur_username.Value = ur_username;
            System.Data.SqlClient.SqlParameter param_ur_password = new System.Data.SqlClient.SqlParameter("@ur_password", System.Data.SqlDbType.VarChar);
            // Trimming before encryption means " abc " is stored the same as "abc", which keeps it
            // consistent with Login's trimming.
            param_ur_password.Value =  EncryptString.Encrypt(ur_password.ToString().Trim(), keys);
            System.Data.SqlClient.SqlParameter param_ur_cdate = new System.Data.SqlClient.SqlParameter("@ur_cdate", System.Data.SqlDbType.DateTime);
			param_ur_cdate.Value = ur_cdate;
            System.Data.SqlClient.SqlParameter param_ur_note = new System.Data.SqlClient.SqlParameter("@ur_note", System.Data.SqlDbType.VarChar);
			param_ur_note.Value = ur_note;
			int res = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), System.Data.CommandType.Text, commandText, new System.Data.SqlClient.SqlParameter[] { param_ur_id, param_ur_school, param_ur_username, param_ur_password, param_ur_cdate, param_ur_note});
			// ExecuteNonQuery reports affected rows, so true means the row was inserted.
			if (res > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

        /// <summary>
        /// This overload replaces the password with a newly encrypted value along with school,
        /// username and note.
        /// </summary>
        public bool Update(object ur_school, object ur_username, object ur_password, object ur_note, object ur_id)
        {
            string commandText = " UPDATE [School_User] SET [ur_school] = @ur_school, [ur_username] = @ur_username, [ur_password] = @ur_password,[ur_note] = @ur_note WHERE [ur_id] = @ur_id";
            System.Data.SqlClient.SqlParameter param_ur_school = new System.Data.SqlClient.SqlParameter("@ur_school", System.Data.SqlDbType.Int);
            param_ur_school.Value = ur_school;
            System.Data.SqlClient.SqlParameter param_ur_username = new System.Data.SqlClient.SqlParameter("@ur_username", System.Data.SqlDbType.VarChar);
            param_ur_username.Value = ur_username;
            System.Data.SqlClient.SqlParameter param_ur_password = new System.Data.SqlClient.SqlParameter("@ur_password", System.Data.SqlDbType.VarChar);
            param_ur_password.Value = EncryptString.Encrypt(ur_password.ToString().Trim(), keys);
            System.Data.SqlClient.SqlParameter param_ur_note = new System.Data.SqlClient.SqlParameter("@ur_note", System.Data.SqlDbType.VarChar);
            param_ur_note.Value = ur_note;
            System.Data.SqlClient.SqlParameter param_ur_id = new System.Data.SqlClient.SqlParameter("@ur_id", System.Data.SqlDbType.VarChar);
            param_ur_id.Value = ur_id;
            // The array order follows the order the parameters were built in; SqlClient binds by
            // name, so the order does not need to match the SQL text.
            int res = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), System.Data.CommandType.Text, commandText, new System.Data.SqlClient.SqlParameter[] { param_ur_school, param_ur_username, param_ur_password, param_ur_note, param_ur_id });
            // False when no row has the given ur_id, because zero rows are affected.
            if (res > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// This overload leaves ur_password as it is, so an edit form can save without asking for
        /// the password again.
        /// </summary>
        public bool Update(object ur_school, object ur_username,  object ur_note, object ur_id)
        {
            string commandText = " UPDATE [School_User] SET [ur_school] = @ur_school, [ur_username] = @ur_username, [ur_note] = @ur_note WHERE [ur_id] = @ur_id";
            System.Data.SqlClient.SqlParameter param_ur_school = new System.Data.SqlClient.SqlParameter("@ur_school", System.Data.SqlDbType.Int);
            param_ur_school.Value = ur_school;
            System.Data.SqlClient.SqlParameter param_ur_username = new System.Data.SqlClient.SqlParameter("@ur_username", System.Data.SqlDbType.VarChar);
            param_ur_username.Value = ur_username;          
            System.Data.SqlClient.SqlParameter param_ur_note = new System.Data.SqlClient.SqlParameter("@ur_note", System.Data.SqlDbType.VarChar);
            param_ur_note.Value = ur_note;
            System.Data.SqlClient.SqlParameter param_ur_id = new System.Data.SqlClient.SqlParameter("@ur_id", System.Data.SqlDbType.VarChar);
            param_ur_id.Value = ur_id;
            int res = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), System.Data.CommandType.Text, commandText, new System.Data.SqlClient.SqlParameter[] { param_ur_school, param_ur_username,param_ur_note,  param_ur_id });
            if (res > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool isExistUserName(string username)
        {
            // Count(*) makes the scalar a number even when no row matches, so Convert.ToInt32 gets
            // 0 rather than a missing value.
            string commandText = "Select Count(*) From School_User where ur_username=@ur_username";
            SqlParameter param_ur_username = new SqlParameter("@ur_username", SqlDbType.VarChar);
            param_ur_username.Value = username;
            int result = Convert.ToInt32(SQLServerHepler.ExecuteScalar(Config.getConnectionString(),CommandType.Text, commandText, new SqlParameter[] { param_ur_username }));
            if (result > 0)
            {
                return true;
            }
            return false;
        }
        public bool isExistUserName(string username,string editID)
        {
            // The ur_id<>@ur_id filter leaves out the record being edited, so saving a user under
            // its own unchanged name is not reported as a clash.
            string commandText = "Select Count(*) From School_User where ur_id<>@ur_id AND ur_username=@ur_username";
            SqlParameter param_ur_username = new SqlParameter("@ur_username", SqlDbType.VarChar);
            param_ur_username.Value = username;
            SqlParameter param_ur_id = new SqlParameter("@ur_id", SqlDbType.VarChar);
            param_ur_id.Value = editID;
            int result = Convert.ToInt32(SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commandText, new SqlParameter[] {param_ur_id, param_ur_username }));
            if (result > 0)
            {
                return true;
            }
            return false;
        }
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }

        protected override string DataFrom()
        {
            // Inner join: a user whose ur_school has no matching School row is left out of any
            // result read through this source.
            return "School_User as su inner join School as sl on su.ur_school = sl.sl_id ";
        }

        protected override string DataKey()
        {
            return "ur_id";
        }

        protected override string DataTableName()
        {
            return "School_User";
        }

        protected override string EditColumns()
        {
            // Columns read for the edit form, including the encrypted password.
            return "[ur_School], [ur_username], [ur_password],[ur_note]";
        }

        protected override SqlDbType KeyType()
        {
            return SqlDbType.VarChar;
        }
        
        public DataTable Pageing(int pageindex, int pagesize, out int count)
        {
            // Selects the listed columns from the join, newest ur_cdate first with ur_id as
            // tiebreaker; the ascending string is passed alongside for the base paging logic, and
            // count receives the total.
            DataTable dt = base.PageInfo(pageindex, pagesize, "[ur_id], [sl_name], [ur_username], [ur_password],[ur_login], [ur_cdate], [ur_note]", "ur_cdate desc ,ur_id desc", "ur_cdate ,ur_id ", out count);
            if (dt.Rows.Count > 0)
            {
                // DefaultView.Sort orders only the view bound by callers; dt.Rows keeps the order
                // PageInfo returned.
                dt.DefaultView.Sort = "ur_cdate desc ,ur_id desc";
            }
            return dt;
        }
        public DataTable Query(string ur_School,string username,int pageindex, int pagesize,  out int count)
        {
            // Fixed slots: index 0 holds the school filter and index 1 the username filter, and a
            // slot stays null when its filter is not used.
            SqlParameter[] param = new SqlParameter[2];
            StringBuilder whereStr = new StringBuilder();
            if (ur_School != String.Empty)
            {
                whereStr.Append("sl_id = @sl_id AND ");
                SqlParameter pm = new SqlParameter("@sl_id", SqlDbType.Int);
                // ur_School arrives as a string but the parameter is Int, so a non-numeric value
                // fails when the command runs.
                pm.Value = ur_School;
                param[0] = pm;
            }
            if (username != String.Empty)
            {
                whereStr.Append("ur_username like @ur_username AND ");
                SqlParameter pm = new SqlParameter("@ur_username", SqlDbType.VarChar);
                // Wrapping in % makes a substring match: "li" becomes "%li%" and finds any
                // username containing "li".
                pm.Value = string.Format("%{0}%",username);
                param[1] = pm;
            }
            // Removes the final four characters "AND " from the last condition; with both filters
            // set the result is "sl_id = @sl_id AND ur_username like @ur_username ", and with
            // neither the filter is empty.
            string where = whereStr.Length > 0 ? whereStr.Remove(whereStr.Length - 4, 4).ToString() : string.Empty;
            DataTable dt = base.PageInfo(pageindex, pagesize, "[ur_id], [sl_name], [ur_username], [ur_password],[ur_login],[ur_cdate], [ur_note]", "ur_cdate desc ,ur_id desc ", "ur_cdate ,ur_id ", where, param, out count);
            if (dt.Rows.Count > 0)
            {
                dt.DefaultView.Sort = "ur_cdate desc ,ur_id desc  ";
            }

            return dt;
        }

        public DataRow SelectEditItem(String editID)
        {
            // Reads one row by the ur_id key, limited to EditColumns.
            return base.SelectItem(editID, EditColumns());
        }

        public bool ToggleLogin(string ur_id)
        {
            // The subquery reads the row's current ur_login and ~ inverts it, so for a bit column
            // 1 becomes 0 and 0 becomes 1; calling twice restores the original value.
            string commandText = "Update School_User set ur_login=~(Select ur_login From School_User where ur_id=@ur_id ) where ur_id=@ur_id ";
            SqlParameter param_ur_id = new SqlParameter("@ur_id", SqlDbType.VarChar);
            param_ur_id.Value = ur_id;
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commandText, new SqlParameter[] { param_ur_id });
            // False when no row has this id.
            if (result > 0)
            {
                return true;
            }
            return false;
        }

        public bool isLogin(string userid)
        {
            // True only when the user exists and ur_login is 1, so a user toggled off by
            // ToggleLogin fails this check even with a valid id.
            string commandText = "Select Count(*) From School_User where ur_id=@ur_id AND ur_login=1";
            SqlParameter param_ur_id = new SqlParameter("@ur_id", SqlDbType.VarChar);
            param_ur_id.Value = userid;
            int result = Convert.ToInt32(SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commandText, new SqlParameter[] { param_ur_id }));
            if (result > 0)
            {
                return true;
            }
            return false;
        }

        public bool UpdatePassword(string newPassword,string username,string ur_id)
        {
            // Sets the username together with the new password, so callers must pass the current
            // username to keep it unchanged.
            string commandText = " UPDATE [School_User] SET [ur_username] = @ur_username, [ur_password] = @ur_password WHERE [ur_id] = @ur_id";          
            System.Data.SqlClient.SqlParameter param_ur_username = new System.Data.SqlClient.SqlParameter("@ur_username", System.Data.SqlDbType.VarChar);
            param_ur_username.Value = username;
            System.Data.SqlClient.SqlParameter param_ur_password = new System.Data.SqlClient.SqlParameter("@ur_password", System.Data.SqlDbType.VarChar);
            param_ur_password.Value =  EncryptString.Encrypt(newPassword.ToString().Trim(), keys);
            System.Data.SqlClient.SqlParameter param_ur_id = new System.Data.SqlClient.SqlParameter("@ur_id", System.Data.SqlDbType.VarChar);
            param_ur_id.Value = ur_id;
            int res = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), System.Data.CommandType.Text, commandText, new System.Data.SqlClient.SqlParameter[] { param_ur_username, param_ur_password, param_ur_id });
            if (res > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
