<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebListControl ID="Task" runat="server" ModelName="MergerSplitTaskModel" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+MergerSplitTaskModel, CaltaFen.ROL" />
<rol:WebListControl ID="Period" runat="server" ModelName="MergerSplitPeriodModel" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+MergerSplitPeriodModel, CaltaFen.ROL" />
<rol:WebTabControl ID="DataAreaTab" runat="server" ModelName="DataAreaTabModel" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+DataAreaTabModel, CaltaFen.ROL" />
<rol:WebDataSetControl ID="CommonTableDs" runat="server" ModelName="CommonTableDsModel" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+CommonTableDsModel, CaltaFen.ROL" />
<rol:WebTableControl ID="CommonDataTable" runat="server" ModelName="CommonDataTableModel" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+CommonDataTableModel, CaltaFen.ROL" />
