<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.UpLoad.UpForm" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<script type="text/javascript" src="<%= BaseJs %>"></script>
<rol:WebFormControl ID="UpForm1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.UpLoad.UpFormModel, CaltaFen.ROL">
  <label>Id <input type="text" name="Id" /></label>
  <label>FileName <input type="text" name="FileName" /></label>
  <label>Suffix <input type="text" name="Suffix" /></label>
</rol:WebFormControl>
<rol:WebFileUploadControl ID="UpLoadModel1" runat="server" ModelName="CommonUpLoadModel" ModelType="CaltaFen.ROL.Portal.Modules.Common.UpLoad.UpLoadModel, CaltaFen.ROL" />
