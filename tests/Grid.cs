/*
 * Turns a page's HTML into GridRow objects for the tests to inspect. Read looks at each <tr>,
 * stopping at the first closing tag. It keeps only rows holding an input whose name ends in
 * cbselect, and takes that input's name and decoded value as Box and Id. Cells gets each cell's
 * text with tags stripped, entities decoded and space trimmed. PostBacks gets the target of each
 * __doPostBack link, whose quotes the page writes as &#39;.
 */
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace BackEnd.Tests
{
    /// <summary>A row of a page's grid: its checkbox (name and value), its cells' text and its links.</summary>
    public class GridRow
    {
        public string Box;
        public string Id;
        public List<string> Cells = new List<string>();
        public List<string> PostBacks = new List<string>();
        public string Html;

        public static List<GridRow> Read(string html)
        {
            List<GridRow> rows = new List<GridRow>();
            foreach (Match tr in Regex.Matches(html, "<tr>(.*?)</tr>", RegexOptions.Singleline))
            {
                Match box = Regex.Match(tr.Value, "<input name=\"([^\"]*cbselect)\"[^>]*value=\"([^\"]*)\"");
                if (!box.Success) continue;
                GridRow row = new GridRow { Box = box.Groups[1].Value, Id = WebUtility.HtmlDecode(box.Groups[2].Value), Html = tr.Value };
                foreach (Match td in Regex.Matches(tr.Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline))
                    row.Cells.Add(WebUtility.HtmlDecode(Regex.Replace(td.Groups[1].Value, "<[^>]+>", "")).Trim());
                foreach (Match link in Regex.Matches(tr.Value, "__doPostBack\\(&#39;([^&]*)&#39;"))
                    row.PostBacks.Add(link.Groups[1].Value);
                rows.Add(row);
            }
            return rows;
        }
    }
}
