/// <summary>
/// IRequiresSessionState makes session state readable when Page_Load runs.
/// </summary>
public class DH_leftframe : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    public string adminName;
    protected void Page_Load(object sender, System.EventArgs e) {
        adminName = RecordDataService.SystemLogin.getKeyValue("UserName");
    }
}
