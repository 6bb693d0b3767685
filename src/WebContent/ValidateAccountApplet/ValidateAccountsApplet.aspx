<%@ Page Language="C#" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<body>
	<form runat="server">
		<wx:Grid id="grdAccount" runat="server" OnNavigationSelect="OnNavigationSelect" />
		<wx:Button id="btnCreate" runat="server" Text="Create Account" OnClick="OnClickCreateAccount" />
		<wx:Button id="btnCancel" runat="server" Text="Cancel" OnClick="OnClickCancel" />
	</form>
</body>
</html>
