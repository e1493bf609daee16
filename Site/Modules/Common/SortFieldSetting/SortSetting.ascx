<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.SortFieldSetting.SortSetting" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="SortSettingFrm" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.SortFieldSetting.SortSetting+SortSettingFrmModel, CaltaFen.ROL">
  <input type="button" command="MoveUpRow" value="MoveUpRow" />
  <input type="button" command="MoveDownRow" value="MoveDownRow" />
</rol:WebFormControl>
<rol:GridControl ID="SortSettingGrid" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.SortFieldSetting.SortSetting+SortSettingGridModel, CaltaFen.ROL" />
