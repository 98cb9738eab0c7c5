// Stand-in for Wuqi.Webdiyer.AspNetPager (not served): a pager control with the members that the
// program calls. It shows page links that post back, and keeps its state in view state.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Wuqi.Webdiyer
{
    public class AspNetPager : WebControl, IPostBackEventHandler
    {
        public event EventHandler PageChanged;

        /// <summary>The page shown, from 1; never past the last page.</summary>
        public int CurrentPageIndex
        {
            get
            {
                int index = ViewState["CurrentPageIndex"] == null ? 1 : (int)ViewState["CurrentPageIndex"];
                return Math.Max(1, Math.Min(index, PageCount));
            }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        public int PageSize
        {
            get { return ViewState["PageSize"] == null ? 10 : (int)ViewState["PageSize"]; }
            set { ViewState["PageSize"] = value; }
        }

        public int RecordCount
        {
            get { return ViewState["RecordCount"] == null ? 0 : (int)ViewState["RecordCount"]; }
            set { ViewState["RecordCount"] = value; }
        }

        public int PageCount
        {
            get { return Math.Max(1, (RecordCount + PageSize - 1) / PageSize); }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int index;
            if (int.TryParse(eventArgument, out index))
            {
                CurrentPageIndex = index;
                PageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int current = CurrentPageIndex;
            writer.Write("共 " + RecordCount + " 条 第 " + current + "/" + PageCount + " 页 ");
            Link(writer, 1, "首页", current > 1);
            Link(writer, current - 1, "上一页", current > 1);
            for (int i = Math.Max(1, current - 5); i <= Math.Min(PageCount, current + 5); i++)
            {
                Link(writer, i, i.ToString(), i != current);
            }
            Link(writer, current + 1, "下一页", current < PageCount);
            Link(writer, PageCount, "尾页", current < PageCount);
        }

        private void Link(HtmlTextWriter writer, int index, string text, bool enabled)
        {
            if (enabled)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, index.ToString()));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
            }
            else
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
            }
            writer.Write(text);
            writer.RenderEndTag();
            writer.Write(" ");
        }
    }
}
