/*
 * Static helpers for Web Forms pages: they queue client script on the page being returned, show
 * alert messages through that script, fill list controls from a two-column DataTable and resolve
 * application-relative paths.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RecordDataService
{
    /// <summary>
    /// 页面常用操作
    /// </summary>
    public class StaticOper
    {
        /// <summary>
        /// 在返回的页面上执行脚本
        /// </summary>
        public static void ExeScript(Page page, string script)
        {
            // A fresh GUID key makes every registration distinct, so several calls in one request
            // all run instead of later ones being dropped as duplicates of the same type and key.
            // The true argument wraps the script in script tags.
            page.ClientScript.RegisterStartupScript(page.GetType(), Guid.NewGuid().ToString(), script, true);
        }

        /// <summary>
        /// 弹出提示
        /// </summary>
        public static void MessagePop(Page page, string message)
        {
            ExeScript(page, "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');");
        }

        /// <summary>
        /// 填充列表：第二列为文本，第一列为值
        /// </summary>
        public static void FillDwList(DataTable table, ListControl list, bool addEmpty)
        {
            FillDwList(table, list, addEmpty, string.Empty);
        }

        public static void FillDwList(DataTable table, ListControl list, bool addEmpty, string emptyText)
        {
            list.Items.Clear();
            if (addEmpty)
            {
                list.Items.Add(new ListItem(emptyText, string.Empty));
            }
            foreach (DataRow row in table.Rows)
            {
                list.Items.Add(new ListItem(row[1].ToString(), row[0].ToString()));
            }
        }

        /// <summary>
        /// 应用程序相对路径
        /// </summary>
        public static string ResolveUrl(string url)
        {
            return VirtualPathUtility.ToAbsolute(url);
        }
    }
}
