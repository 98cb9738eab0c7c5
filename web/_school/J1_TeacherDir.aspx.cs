/*
 * Runs a teacher login check with the current request on every load, then on the first load only
 * copies the "school" key value into a public field.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class _school_J1_TeacherDir : System.Web.UI.Page
{
    protected HtmlHead Head1;
    protected HtmlForm form1;
    /// <summary>
    /// Null on postbacks, since each request gets a new page instance and only the first load
    /// assigns it.
    /// </summary>
    public string schoolid;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Called before the IsPostBack test, so postbacks are checked too.
        RecordDataService.SystemLogin.TeacherNotLoginBack(Request);
        if (!IsPostBack)
        {
            this.schoolid = RecordDataService.SystemLogin.getKeyValue("school");
        }
    }
}
