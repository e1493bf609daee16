<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.UserFormulaManage" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'UserFormulaManageModel',ModelType:'CaltaFen.ROL.FmlRun.UserFormulaManager.UserFormulaManageModel, CaltaFen.ROL',Domains:<%= Domains %>}}">
  <input type="hidden" name="AppName" />
  <input type="hidden" name="TaskId" />
  <input type="hidden" name="Key" />
  <label>Index <input type="text" name="Index" /></label>
  <input type="button" command="Edit" value="Edit" />
  <input type="button" command="Save" value="Save" />
  <input type="button" command="Select" value="Select" />
</div>
