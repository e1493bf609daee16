<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebListControl ID="Task" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+MergerSplitTaskModel, CaltaFen.ROL" />
<rol:WebListControl ID="Period" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+MergerSplitPeriodModel, CaltaFen.ROL" />
<rol:WebTabControl ID="DataAreaTab" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+DataAreaTabModel, CaltaFen.ROL" />
<rol:WebDataSetControl ID="CommonTableDs" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+CommonTableDsModel, CaltaFen.ROL" />
<rol:WebTableControl ID="CommonDataTable" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+CommonDataTableModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebListModel" opt="{options:{ModelName:'TaskModel',ModelType:'CaltaFen.ROL.UI.EntityTree.TaskModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebListModel" opt="{options:{ModelName:'PeriodModel',ModelType:'CaltaFen.ROL.UI.EntityTree.PeriodModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebListModel" opt="{options:{ModelName:'MergerSplitDataAreaModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+MergerSplitDataAreaModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'DataAreaMegrAndSplit',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+DataAreaMegrAndSplitModel, CaltaFen.ROL'}}"></div>
