<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.UpLoad.UpForm" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<script type="text/javascript" src="<%= BaseJs %>"></script>
<rol:WebFormControl ID="UpForm1" runat="server" ModelName="UpFormModel" ModelType="CaltaFen.ROL.Portal.Modules.Common.UpLoad.UpFormModel, CaltaFen.ROL" />
<rol:WebFileUploadControl ID="UpLoadModel1" runat="server" ModelName="UpLoadModel" ModelType="CaltaFen.ROL.Portal.Modules.Common.UpLoad.UpLoadModel, CaltaFen.ROL" />
