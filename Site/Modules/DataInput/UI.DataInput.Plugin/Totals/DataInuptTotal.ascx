<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DataInuptTotal" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'DataInuptTotalModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DataInuptTotalModel, CaltaFen.ROL'}}">
  <input type="button" command="submit" value="submit" />
  <input type="button" command="cancel" value="cancel" />
</div>
