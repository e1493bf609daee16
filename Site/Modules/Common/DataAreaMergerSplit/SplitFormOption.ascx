<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<script type="text/javascript" src="<%= ResolveUrl("~/Modules/Common/DataAreaMergerSplit/Js/DataAreaMergerSplit.js") %>"></script>
<rol:WebDataSetControl ID="SplitOptionFormsDs" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption+SplitOptionFormsDsModel, CaltaFen.ROL" />
<rol:WebListControl ID="SplitOptionScheme" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption+SplitOptionSchemeModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'SplitFormOptionsModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormOption+SplitFormOptionsModel, CaltaFen.ROL'}}">
  <select class="schemelist"></select>
  <label>CurrentSelected <input type="text" name="CurrentSelected" /></label>
  <label>SelCondition <input type="text" name="SelCondition" /></label>
  <input type="button" command="CheckAll" value="CheckAll" />
  <input type="button" command="ClearCheck" value="ClearCheck" />
  <input type="button" command="CheckOne" value="CheckOne" />
  <input type="button" command="OptionOk" value="OptionOk" />
  <input type="button" command="OptionCancel" value="OptionCancel" />
  <input type="button" command="FormulaBuild" value="FormulaBuild" />
  <input type="button" command="SetCurrentRow" value="SetCurrentRow" />
  <input type="button" command="OptionSchemeSave" value="OptionSchemeSave" />
  <input type="button" command="OptionSchemeDel" value="OptionSchemeDel" />
</div>
