<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.UI.DataInput.Global.DataInputStudio" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebToolbarControl ID="ToolbarBase" runat="server" ModelType="CaltaFen.ROL.UI.DataInput.Toolbar.ToolbarBase, CaltaFen.ROL" />
<rol:WebFormControl ID="Global" runat="server" ModelType="CaltaFen.ROL.UI.DataInput.Global.GlobalBase, CaltaFen.ROL" />
