<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.FormulaMapping.FormulaMapping" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<%@ Register Src="../FormTree.ascx" TagName="FormTree" TagPrefix="uc" %>
<%@ Register Src="../MappingTable.ascx" TagName="MappingTable" TagPrefix="uc" %>
<rol:WebListControl ID="FormulaScheme" runat="server" ModelName="FormulaSchemeList" ModelType="CaltaFen.ROL.UI.Common.Mapping.FormulaMapping.FormulaSchemeList, CaltaFen.ROL" />
<uc:FormTree ID="FormFormTree1" runat="server" />
<uc:MappingTable ID="FormMappingTable1" runat="server" />
