<%@ Page Language="C#" %>
<%@ Register TagPrefix="obv" Namespace="Obvilix.WebControl" Assembly="TalnoVan" %>
<%@ Register TagPrefix="obv" Namespace="Obvilix.WebControl" Assembly="Obvilix.WebControl.IndexNavigator" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        navigator.PageIndex = pager.PageIndex;
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Obvilix.WebControl example</title></head>
<body>
    <obv:TalnoVan ID="pager" runat="server" RecordCount="95" PageSize="10" NumericButtonCount="5" />
    <obv:IndexNavigator ID="navigator" runat="server" RecordCount="95" PageSize="10" />
</body>
</html>
