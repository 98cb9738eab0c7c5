/*
 * Decides whether this machine's license is valid and returns "true" or an error code. It points
 * the ClassDatabase and ClientFunction fields at the given connection string and system type,
 * derives MAC and MACCode, and loads the matching BS_Register rows. For each row it asks the
 * license server for an end time and stores any future one. If the server check fails with "Err0",
 * the first row's stored EndTime decides instead, and no matching rows gives "Err6".
 */
using System;
using System.Linq;
using System.Data;
using RegisterClientDatabase;
using RegisterClientFunction;
using System.Data.SqlClient;

namespace _lorroTia
{
    /// <summary>
    /// 类名：RegisterClient
    /// 功能描述：加密狗校验类
    /// </summary>
    public class RegisterClient
    {
        /// <summary>
        /// Reconfigured on every call, but the connection object is created only once per instance.
        /// A different DataConnect on a later call to the same instance therefore keeps the first
        /// connection.
        /// </summary>
        private ClassDatabase db = new ClassDatabase();
        private ClientFunction cf = new ClientFunction();

        /// <summary>
        /// 加密狗在线校验
        /// </summary>
        /// <param name="SysType">加密狗代码</param>
        /// <param name="DataConnect">数据库连接字符串</param>
        /// <returns>检验标识</returns>
        public string CheckKeyOnline(string SysType, string DataConnect)
        {
            db.ConnKeyStr = DataConnect;
            cf.InSysType = SysType;

            bool IsOk = true;
            string Result = "";
            string[] MACData = new String[4] { "1", "2", "3", "4" };
            // The initial four-element array is replaced by the Split result. Index 0 is the
            // concatenated MAC string; the IP in index 1 is not used here.
            MACData = cf.GetMAC().Split('|');  //分割MAC|IP

            string MACCode = cf.GetMacCodeForKey(MACData[0]);

            int DataCount = 0;
            DataTable dt = null;
            try
            {
                string SqlString = "select EndTime,HIDCode from BS_Register where MAC=@MAC and MACCode=@MACCode";
                dt = db.SqlDataTable(SqlString, new SqlParameter("@MAC", MACData[0]), new SqlParameter("@MACCode", MACCode));
                DataCount = dt.Rows.Count;
                // Each row overwrites IsOk and Result, so the last row's reply decides the
                // outcome. A break inside the switch leaves only the switch, not the loop.
                for (int i = 0; i < DataCount; i++)//循环服务器信息
                {
                    //拼接在线注册请求
                    string JavaUrl = "http://reg.licensing.example/RegisterCheckServer.aspx?SysType=" + SysType + "&MAC=" + MACData[0] + "&MACCode=" + MACCode + "&HIDCode=" + dt.Rows[i][1].ToString();
                    string JavaPostData = "test";
                    // The POST body is fixed, and the server receives the identifying values
                    // through the query string.
                    string ServEndTime = cf.RequestPost(JavaPostData, JavaUrl, true); //请求服务器端授权时间

                    switch (ServEndTime)
                    {
                        case "Err0":
                            IsOk = false;
                            Result = "Err0";//校验错误
                            break;
                        case "Err1":
                            IsOk = false;
                            Result = "Err1";//加密狗信息校验不对
                            break;
                        case "Err2":
                            IsOk = false;
                            Result = "Err2";//加密狗服务器确定已经授权的地点超过注册码的限制
                            break;
                        case "Err3":
                            IsOk = false;
                            Result = "Err3";//未知错误
                            break;
                        default:
                            // A reply that is not a date makes Convert.ToDateTime throw, which the
                            // catch below turns into "Err0". An end time already in the past gives
                            // "Err4".
                            if (Convert.ToDateTime(ServEndTime) < DateTime.Now)
                            {
                                IsOk = false;
                                Result = "Err4";
                                break;
                            }
                            else
                            {
                                IsOk = true;
                                string SqlString1 = "update BS_Register set EndTime=@EndTime where MAC=@MAC and MACCode=@MACCode and HIDCode=@HIDCode ";
                                db.ExcuteCommandSql(SqlString1,
                                    new SqlParameter("@EndTime", ServEndTime),
                                    new SqlParameter("@MAC", MACData[0]),
                                    new SqlParameter("@MACCode", MACCode),
                                    new SqlParameter("@HIDCode", dt.Rows[i][1].ToString()));
                                break;
                            }
                    }
                }
            }
            catch (Exception)
            {
                // When SqlDataTable itself fails, dt stays null and DataCount stays 0, so the
                // check below returns "Err6".
                IsOk = false;
                Result = "Err0";
            }

            if (DataCount > 0)
            {
                // The offline fallback applies only to "Err0". The first row's stored EndTime then
                // decides: a past EndTime gives "Err5", otherwise the check passes. "Err1" to
                // "Err4" are never overridden here.
                if (!IsOk && Result == "Err0")
                {
                    if (Convert.ToDateTime(dt.Rows[0][0].ToString()) < DateTime.Now)
                    {
                        IsOk = false;
                        Result = "Err5";//到期
                    }
                    else
                    {
                        IsOk = true;
                    }
                }
            }
            else
            {
                IsOk = false;
                Result = "Err6";
            }
            // Success is returned as the string "true"; every failure returns its code.
            if (IsOk)
            {
                return "true";
            }
            else
            {
                return Result;
            }
        }
    }
}
