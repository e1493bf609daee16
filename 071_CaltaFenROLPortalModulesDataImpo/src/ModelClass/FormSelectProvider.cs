using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.Nep.Data;
using CaltaFen.Nep.Engine.Probes;
using CaltaFen.ROL.UI.Controls.Tree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.Nep;
using CaltaFen.Framework;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
	#region ModelClass

	/// <summary>
	/// 导出向导中表单选择的Provider
	/// </summary>
	public class FormSelectProvider : WebFromProvider, IFormSelectProvider
	{
		/// <summary>
		/// 保存选中的表单的信息,格式为表单ID号[TASKID&表单ID&表单标题]
		/// </summary>
		public string SelEntityResult { get; set; }
	}
	#endregion
}
