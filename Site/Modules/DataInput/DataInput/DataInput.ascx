<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.UI.DataInput.Global.DataInputStudio" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebToolbarControl ID="Toolbar" runat="server" ModelType="CaltaFen.ROL.UI.DataInput.Toolbar.ToolbarBase, CaltaFen.ROL" />
<rol:WebFormControl ID="Global" runat="server" ModelType="CaltaFen.ROL.UI.DataInput.Global.GlobalBase, CaltaFen.ROL" />
<rol:WebFormControl ID="EntitySelector" runat="server" ModelType="CaltaFen.ROL.UI.DataInput.EntitySelector.EntitySelectorBase, CaltaFen.ROL" />
<rol:WebFormControl ID="FormSelector" runat="server" ModelType="CaltaFen.ROL.UI.DataInput.FormSelector.FormSelectorBase, CaltaFen.ROL" />
<rol:WebFormControl ID="InformationViewer" runat="server" ModelType="CaltaFen.ROL.UI.DataInput.InformationViewer.InformationViewerBase, CaltaFen.ROL" />
<rol:GridControl ID="FormEditor" runat="server" ModelType="CaltaFen.ROL.UI.DataInput.FormEditor.GridFormEditorBase, CaltaFen.ROL" />
