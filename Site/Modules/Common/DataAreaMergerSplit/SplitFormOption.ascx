<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="SplitOptionFormsDs" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption+SplitOptionFormsDsModel, CaltaFen.ROL" />
<rol:WebListControl ID="SplitOptionScheme" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption+SplitOptionSchemeModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'SplitFormOptionsModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption+SplitFormOptionsModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebTableModel" opt="{options:{ModelName:'SplitOptionFormsTableModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption+SplitOptionFormsTableModel, CaltaFen.ROL'}}"></div>
