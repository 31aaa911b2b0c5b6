<%@ Page Language="C#" %>
<%@ Register TagPrefix="sl" Namespace="DORMERIA.Sharepoint.Webparts.SLDiscussion" Assembly="DORMERIA.Sharepoint.Webparts.SLDiscussion" %>
<%@ Register TagPrefix="sd" Namespace="DORMERIA.Silverlight.SPDiscussion.Web" Assembly="DORMERIA.Silverlight.SPDiscussion.Web" %>
<%-- A page of the stand-in site, placing both web parts as a SharePoint page would. --%>
<html>
<head runat="server"><title>Team Site</title></head>
<body>
<form id="form1" runat="server">
  <sl:SLDiscussion ID="SLDiscussion1" runat="server" DiscussionListName="Team Discussion" />
  <sd:SilverlightDiscussion ID="SilverlightDiscussion1" runat="server" DiscussionListName="Team Discussion" SLControlName="slhost2" MessageControlName="msgdiv2" />
</form>
</body>
</html>
