<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.PrintTemplate" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="pt_table_dataset" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.PrintTemplate+TableDataSet, CaltaFen.ROL" />
<rol:TreeControl ID="pt_tree" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.PrintTemplate+TemplateGroupTree, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.ITreeModel" opt="{options:{ModelName:'pt_tree',TaskId:'<%= TaskId %>'}}"></div>
