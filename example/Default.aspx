<%@ Page Language="C#" %>
<%@ Import Namespace="Lannovia.Gartetec.Pic.Configuration" %>
<script runat="server">
    /// <summary>
    /// Fills the box from the module's settings on first load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            ConnectionString.Text = ModuleConfig.GetSettings().GartetecConnectionString;
        }
    }

    /// <summary>
    /// Saves the box's value as the connection string.
    /// </summary>
    protected void Save_Click(object sender, EventArgs e)
    {
        ModuleSettings settings = ModuleConfig.GetSettings();
        settings.GartetecConnectionString = ConnectionString.Text;
        ModuleConfig.SaveSettings(settings);
    }
</script>
<html>
<body>
    <form runat="server">
        <asp:TextBox ID="ConnectionString" runat="server" />
        <asp:Button ID="Save" runat="server" Text="Save" OnClick="Save_Click" />
    </form>
</body>
</html>
