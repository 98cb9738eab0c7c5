// Stand-in for Microsoft.Reporting.WebForms.ReportViewer (a report renderer, not rebuilt): a plain
// control that shows each data source it is given as an HTML table.
using System.Collections.ObjectModel;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    public class ReportDataSource
    {
        public ReportDataSource(string name, DataTable value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public DataTable Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public class LocalReport
    {
        private readonly ReportDataSourceCollection dataSources = new ReportDataSourceCollection();

        public ReportDataSourceCollection DataSources
        {
            get { return dataSources; }
        }

        /// <summary>
        /// Refresh does nothing in this stub, unlike the real LocalReport, which processes the
        /// report again. Here each render reads DataSources afresh anyway.
        /// </summary>
        public void Refresh()
        {
        }
    }

    public class ReportViewer : WebControl
    {
        private readonly LocalReport localReport = new LocalReport();

        public LocalReport LocalReport
        {
            get { return localReport; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (ReportDataSource source in localReport.DataSources)
            {
                GridView grid = new GridView();
                grid.ID = source.Name;
                grid.DataSource = source.Value;
                grid.DataBind();
                grid.RenderControl(writer);
            }
        }
    }
}
