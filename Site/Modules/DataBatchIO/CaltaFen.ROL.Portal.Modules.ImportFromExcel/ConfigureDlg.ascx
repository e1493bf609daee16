<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.ImportFromExcel.ConfigureDlg" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="FormDS" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.ImportFromExcel.ConfigureDlg+FormDSModel, CaltaFen.ROL" />
<rol:TreeControl ID="FormTreeControl" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.ImportFromExcel.ConfigureDlg+FormTreeControlModel, CaltaFen.ROL" />
