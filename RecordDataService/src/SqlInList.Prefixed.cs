/*
 * Turns a comma-separated key list into a placeholder string for a SQL IN clause, plus the
 * matching SqlParameter array, so each key travels as a typed parameter. Example: Build("3,
 * '7',,9", "sy_id", Int, out p) yields "@sy_id0,@sy_id1,@sy_id2" with values "3", "7", "9". Blank
 * entries are skipped, and surrounding quotes are trimmed off.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace RecordDataService
{
    /// <summary>
    ///  将逗号分隔的键列表转换为参数化的 IN 列表
    /// </summary>
    internal static partial class SqlInList
    {
        public static string Build(string list, string prefix, SqlDbType type, out SqlParameter[] parameters)
        {
            string[] items = (list ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> names = new List<string>();
            List<SqlParameter> result = new List<SqlParameter>();
            foreach (string item in items)
            {
                string value = item.Trim().Trim('\'');
                if (value.Length == 0)
                {
                    continue;
                }
                string name = "@" + prefix + result.Count;
                SqlParameter parameter = new SqlParameter(name, type);
                parameter.Value = value;
                result.Add(parameter);
                names.Add(name);
            }
            parameters = result.ToArray();
            // With no keys the text is NULL, so IN(NULL) matches no row.
            return names.Count > 0 ? string.Join(",", names) : "NULL";
        }
    }
}
