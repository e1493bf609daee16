<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="SplitOptionFormsDs" runat="server" ModelName="SplitOptionFormsDsModel" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption+SplitOptionFormsDsModel, CaltaFen.ROL" />
<rol:WebListControl ID="SplitOptionScheme" runat="server" ModelName="SplitOptionSchemeModel" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption+SplitOptionSchemeModel, CaltaFen.ROL" />
