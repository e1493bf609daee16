<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.FormSelect.FormTreeWithSearch" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="FormTreeDataSourceId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.FormSelect.FormTreeWithSearchDataSet, CaltaFen.ROL" />
<rol:WebFormControl ID="FormTreeSearchFormId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.FormSelect.FormTreeWithSearchForm, CaltaFen.ROL" />
<rol:TreeControl ID="FormTreeSearchTreeId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.FormSelect.FormTreeWithSearchTree, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.ITreeModel" opt="{options:{ModelName:'MultiTreeModel`2',ModelType:'CaltaFen.ROL.UI.MultiChoiceTree.Model.MultiTreeModel`2[[CaltaFen.ROL.Portal.Modules.Common.FormSelect.IMyTreeProvider, CaltaFen.ROL, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null],[CaltaFen.ROL.UI.MultiChoiceTree.ITreeDBQuery, CaltaFen.ROL, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null]], CaltaFen.ROL'}}"></div>
