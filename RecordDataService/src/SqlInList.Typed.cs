/*
 * Turns a comma-separated list into SQL IN placeholders with matching parameters. Each item is
 * trimmed of spaces and single quotes; blank items are skipped, and so are unparsable items when
 * the type is Int. Names come from names.Count, so they stay consecutive. Example: "3, '7',x,,12"
 * as Int gives "@in0,@in1,@in2" bound to 3, 7 and 12, while null input gives "" and no parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace RecordDataService
{
    /// <summary>
    /// 将逗号分隔的ID列表转换为参数化的IN列表
    /// </summary>
    internal static partial class SqlInList
    {
        public static string Build(string list, SqlDbType type, out SqlParameter[] parameters)
        {
            List<SqlParameter> result = new List<SqlParameter>();
            List<string> names = new List<string>();
            foreach (string item in (list ?? string.Empty).Split(','))
            {
                string value = item.Trim().Trim('\'');
                if (value.Length == 0)
                    continue;
                object typedValue = value;
                if (type == SqlDbType.Int)
                {
                    int id;
                    if (!int.TryParse(value, out id))
                        continue;
                    typedValue = id;
                }
                string name = "@in" + names.Count;
                SqlParameter param = new SqlParameter(name, type);
                param.Value = typedValue;
                result.Add(param);
                names.Add(name);
            }
            parameters = result.ToArray();
            return string.Join(",", names.ToArray());
        }
    }
}
