/*
 * Wraps one SQL Server connection for the license check. Callers set ConnKeyStr, and each query or
 * command method then opens the shared SqlConn on demand, runs its SQL and closes it again. The
 * table methods fill a DataTable and the command methods run ExecuteNonQuery. ExcuteReader returns
 * a live reader and leaves the connection open. AutoNewStrID builds a date-prefixed sequence ID:
 * it reads the counter in BS_CreateNewID through ExcuteReader, closes that reader, then writes the
 * new value back through ExcuteCommandSql on the same connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

namespace RegisterClientDatabase
{
    /// <summary>
    /// 类名：ClassDatabase
    /// 功能描述：加密狗校验类中数据库处理模块
    /// </summary>
    public class ClassDatabase
    {
        #region 全局变量

        /// <summary>
        /// Shared by every method and created only on the first SqlConnOpen, from ConnKeyStr. Later
        /// calls reuse the same object, so changing ConnKeyStr after that first open does not
        /// change the connection.
        /// </summary>
        public SqlConnection SqlConn;       //SQL连接对象
        /// <summary>
        /// Holds the command last built by ExcuteCommandSql or ExcuteReader; each of those calls
        /// replaces it.
        /// </summary>
        public SqlCommand SqlComm;          //SQl执行对象
        private string ConnStr;             //数据库连接字符串

        /// <summary>
        /// 连接字符串
        /// </summary>
        public string ConnKeyStr
        {
            // Must be set before the first call that opens the connection, because that is when
            // its value is read.
            get { return ConnStr; }
            set { ConnStr = value; }
        }
        #endregion

        #region 封装方法
        /// <summary>
        /// 数据库是否已连接，如果没连接，🈶首先打开连接
        /// </summary>
        public void SqlConnOpen()
        {
            // On first use the connection is built here. A newly constructed connection is closed,
            // so the else branch opens it. An open failure is rethrown as a plain Exception
            // carrying only the fixed message, and the original exception is dropped.
            if (SqlConn == null)
            {
                SqlConn = new SqlConnection(ConnKeyStr);
                if (SqlConn.State == ConnectionState.Open)
                { }
                else
                {
                    try
                    {
                        SqlConn.Open();
                    }
                    catch
                    {
                        throw new Exception("打开数据库失败！");
                    }
                }
            }
            else
            {
                // Later calls reuse the existing connection and call Open only when its state is
                // not Open.
                if (SqlConn.State == ConnectionState.Open)
                { 
                }
                else
                {
                    try
                    {
                        SqlConn.Open();
                    }
                    catch
                    {
                        throw new Exception("打开数据库失败！");
                    }
                }
            }
        }

        /// <summary>
        /// 判断数据库连接是否关闭
        /// </summary>
        public void SqlConnClose()
        {
            // Reads SqlConn's state without a null check, so it must be called after SqlConnOpen
            // has created the connection.
            if (SqlConn.State == ConnectionState.Closed)
            { }
            else
            {
                SqlConn.Close();
            }
        }

        /// <summary>
        /// 注册-返回DataTable数据表格，判断会员、会员卡等的示例：select id from table where id=(string)                
        /// </summary>
        /// <param name="Sql">SQL语句</param>
        /// <returns>returns：返回DataTable类型的结果</returns>
        public DataTable SqlDataTable(string Sql)
        {
            DataTable dt = new DataTable();
            SqlConnOpen();
            // If Fill throws, the close below is skipped and the connection stays open until a
            // later call closes it.
            SqlDataAdapter da = new SqlDataAdapter(Sql, SqlConn);
            da.Fill(dt);
            SqlConnClose();
            return dt;
        }

        /// <summary>
        /// 带参数查询，返回DataTable数据表格
        /// </summary>
        /// <param name="Sql">SQL语句</param>
        /// <param name="Params">SQL参数</param>
        /// <returns>返回DataTable类型的结果</returns>
        public DataTable SqlDataTable(string Sql, params SqlParameter[] Params)
        {
            DataTable dt = new DataTable();
            SqlConnOpen();
            SqlDataAdapter da = new SqlDataAdapter(Sql, SqlConn);
            // An explicit null array skips the parameters. A call with no extra arguments passes
            // an empty array, and AddRange of an empty array adds nothing.
            if (Params != null)
            {
                da.SelectCommand.Parameters.AddRange(Params);
            }
            da.Fill(dt);
            SqlConnClose();
            return dt;
        }

        /// <summary>
        /// 添加-用于数据的添加，更新，删除等等
        /// </summary>
        /// <param name="Sql">SQL语句</param>
        /// <returns></returns>
        public void ExcuteCommandSql(string Sql)
        {
            SqlConnOpen();
            SqlComm = new SqlCommand(Sql, SqlConn);
            try
            {
                SqlComm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Only the message is kept, so the original exception type and stack trace are
                // lost. The Dispose and close calls below are also skipped on failure.
                throw new Exception(ex.Message);
            }
            SqlComm.Dispose();
            SqlConnClose();
        }

        /// <summary>
        /// 带参数执行数据的添加，更新，删除等等
        /// </summary>
        /// <param name="Sql">SQL语句</param>
        /// <param name="Params">SQL参数</param>
        public void ExcuteCommandSql(string Sql, params SqlParameter[] Params)
        {
            SqlConnOpen();
            SqlComm = new SqlCommand(Sql, SqlConn);
            if (Params != null)
            {
                SqlComm.Parameters.AddRange(Params);
            }
            try
            {
                SqlComm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            SqlComm.Dispose();
            SqlConnClose();
        }

        /// <summary>
        /// 判断是否存在SQL结果集
        /// </summary>
        /// <param name="Sql">SQL语句</param>
        /// <returns></returns>
        public bool IsExistInTable(string Sql)
        {
            DataTable dt = new DataTable();
            SqlConnOpen();
            SqlDataAdapter da = new SqlDataAdapter(Sql, SqlConn);
            da.Fill(dt);
            SqlConnClose();
            if (dt.Rows.Count < 1) return false;
            else return true;
        }

        /// <summary>
        /// 读取查询结果
        /// </summary>
        /// <param name="Sql"></param>
        /// <returns></returns>
        public SqlDataReader ExcuteReader(string Sql)
        {
            SqlDataReader sqldataReader = null;
            SqlConnOpen();
            SqlComm = new SqlCommand(Sql, SqlConn);
            try
            {
                // The connection is deliberately not closed here so the returned reader can still
                // be read. The caller closes the reader, and the connection stays open until the
                // next SqlConnClose.
                sqldataReader = SqlComm.ExecuteReader();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            SqlComm.Dispose();
            return sqldataReader;
        }


        /// <summary>
        /// 获取新的唯一ID
        /// </summary>
        /// <returns></returns>
        public string AutoNewStrID()
        {
            // The date is taken ten minutes in the past, so IDs made between 00:00 and 00:10 still
            // carry the previous day's yyyyMMdd.
            string StrDate = string.Format("{0:yyyyMMdd}", DateTime.Now.AddMinutes(-10)); //系统时间前10分钟为准
            string SqlCode = " select StrDate,IntDate from BS_CreateNewID ";
            int intCode = 0;//自动编号数字
            string CurCode = "00000000";//编号
            SqlDataReader mySqldataReader = ExcuteReader(SqlCode);//执行SQL语句
            // Every row is read and the last one decides intCode. If the table is empty, intCode
            // stays 0 and the ID ends in "00000000".
            while (mySqldataReader.Read())
            {
                if (mySqldataReader[0].ToString() == StrDate)//如果是当天，数字序号自动加1
                {
                    // If the stored StrDate equals today's string and IntDate is 41, intCode
                    // becomes 42. int.Parse throws if IntDate is not numeric, and that happens
                    // before the reader is closed.
                    intCode = int.Parse(mySqldataReader[1].ToString()) + 1;
                }
                else//如果不是当天，数字序号从1开始
                {
                    intCode = 1;
                }
            }
            mySqldataReader.Close();
            CurCode = CurCode + intCode.ToString();
            // The number is left-padded to eight digits by keeping the last 8 characters. For
            // example, "00000000" + "42" becomes "00000042", giving a 16-character ID. Numbers
            // longer than eight digits lose their leading digits.
            CurCode = StrDate + CurCode.Substring(CurCode.Length - 8, 8);//当前ID

            // The stored date only moves forward when the counter restarts at 1. Both updates have
            // no WHERE clause, so they apply to every row in BS_CreateNewID.
            if (intCode == 1)//如果数字序号为1，更新表CreateNewID
            {
                ExcuteCommandSql("update BS_CreateNewID set StrDate=@StrDate , IntDate =@IntDate, CurValue=@CurValue ",
                    new SqlParameter("@StrDate", StrDate),
                    new SqlParameter("@IntDate", intCode.ToString()),
                    new SqlParameter("@CurValue", CurCode));
            }
            else//数字序号不为1，只需要更新数字序号和ID
            {
                ExcuteCommandSql("update BS_CreateNewID set IntDate =@IntDate, CurValue=@CurValue ",
                    new SqlParameter("@IntDate", intCode.ToString()),
                    new SqlParameter("@CurValue", CurCode));
            }
            return CurCode;

        }
        #endregion
    }
}
