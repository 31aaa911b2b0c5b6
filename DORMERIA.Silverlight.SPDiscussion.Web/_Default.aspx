<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="_Default.aspx.cs" Inherits="DORMERIA.Silverlight.SPDiscussion.Web._Default" %>
<html>
<head runat="server"><title>SilverlightDiscussion</title></head>
<body>
    <form id="form1" runat="server">
    <div>
    </div>
    </form>
</body>
</html>
