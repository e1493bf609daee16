<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Wizard.TaskPeriod" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<div id="MainEntryDiv" runat="server"></div>
<rol:WebListControl ID="TaskGroup" runat="server" />
<rol:WebListControl ID="Task" runat="server" />
<rol:WebListControl ID="Period" runat="server" />
<rol:WebListControl ID="DataArea" runat="server" />
