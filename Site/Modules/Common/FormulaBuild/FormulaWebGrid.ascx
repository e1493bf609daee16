<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.FormulaWebGrid" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="FieldSurveyTreeDataSet" runat="server" ModelType="CaltaFen.ROL.FormulaBuild.DataSet.FormulaSurveyTreeDataSetModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.Grid.IGridModel" opt="{options:{ModelName:'TableDataWebGrid',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.TableDataWebGrid, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormulaPanelModel',ModelType:'CaltaFen.ROL.FormulaBuild.Model.FormulaBuild.FormulaPanelModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebTreeModel" opt="{options:{ModelName:'FieldSurveyTree',ModelType:'CaltaFen.ROL.FormulaBuild.Model.FieldChoose.FieldSurveyTree, CaltaFen.ROL'}}"></div>
