<%@ Page Language="C#" %>
<%@ Register TagPrefix="sd" Namespace="DORMERIA.Silverlight.SPDiscussion.Web" Assembly="DORMERIA.Silverlight.SPDiscussion.Web" %>
<%-- A page of the site with the web part just added: none of its settings is set. --%>
<html>
<body>
<form id="form1" runat="server">
  <sd:SilverlightDiscussion ID="SilverlightDiscussion1" runat="server" />
</form>
</body>
</html>
