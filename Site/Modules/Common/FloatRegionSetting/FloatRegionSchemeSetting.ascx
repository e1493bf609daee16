<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.FloatRegionSetting.FloatRegionSchemeSetting" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="WebFormControl1" runat="server" ModelName="FloatRegionSchemeSettingModel" ModelType="CaltaFen.ROL.Portal.Modules.Common.FloatRegionSetting.FloatRegionSchemeSetting+FloatRegionSchemeSettingFormModel, CaltaFen.ROL">
  <label>AlertMessage <input type="text" name="AlertMessage" /></label>
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>SchemeId <input type="text" name="SchemeId" /></label>
  <label><input type="checkbox" name="SetSchemeList" /> SetSchemeList</label>
  <input type="button" command="SchemeListChange" value="SchemeListChange" />
  <input type="button" command="Confirm" value="Confirm" />
  <input type="button" command="SetDefaultScheme" value="SetDefaultScheme" />
</rol:WebFormControl>
<rol:GridControl ID="FloatRegionSettingGrid" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.FloatRegionSetting.FloatRegionSchemeSetting+FloatRegionSchemeGridModel, CaltaFen.ROL" />
<input type="button" id="Close" value="关闭" onclick="window.close();" />
