<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.SynchronizationScheme" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="wfmSynchSchemeScheme" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.SynchronizationScheme+SynchronizationSchemeModel, CaltaFen.ROL">
  <label>Code <input type="text" name="Code" /></label>
  <label>Title <input type="text" name="Title" /></label>
  <input type="button" command="AddServer" value="AddServer" />
  <input type="button" command="AddSynchronizationScheme" value="AddSynchronizationScheme" />
  <input type="button" command="EditSynchronizationScheme" value="EditSynchronizationScheme" />
</rol:WebFormControl>
