/*
 * A two-tab model. On the first request it fills the tabs and selects the first one, and each
 * click sends MsgTabChange with the selected index and item name. GetSelectIndex reads the
 * selected index from the tab model registered in a domain under the name from FieldMappingConst.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common.Mapping.FieldMapping;
using CaltaFen.ROL.UI.Common.Mapping.Msg;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Web;
namespace CaltaFen.ROL.UI.Common.Mapping.Tab
{
	[Model.Common.ModelAttribute]
	public class TabChooseModel : WebTab
	{
		public TabChooseModel(string name, Model.Model.ScopeCode scope) : base(name, scope) { }

		public override void OnLoad(HttpContext context)
		{
			// The items and selection are set only on the first request; postbacks keep whatever
			// the provider already holds.
			if (!IsPostBack)
			{
				this.Provider.Items = new WebTabItem[] 
				{
					new WebTabItem("JQRN",FieldMappingConst.TabJqrnTitle, true),
					new WebTabItem("NB","平台系统", true)
				};
				this.Provider.SelectedIndex = 0;
			}
			this.OnClick += this.TabChoose_OnClick;
		}

		public static int GetSelectIndex(ModelDomain domain)
		{
			string modelName = FieldMappingConst.GetFieldTabModelName();
			// Throws NullReferenceException when the domain or the model is missing, and
			// InvalidCastException when the model is not a TabChooseModel.
			if (domain != null && domain[modelName] != null)
			{
				TabChooseModel tab = domain[modelName] as TabChooseModel;
				if (tab == null)
				{
					throw new InvalidCastException("TabChooseModel不存在，转换错误");
				}
				return tab.Provider.SelectedIndex;
			}
			throw new NullReferenceException("域中不存在模型名为：" + modelName + "对应的TabChooseModel，无法获取TabIndex");
		}

		private void TabChoose_OnClick(object sender, WebTabEventArgs e)
		{
			//要最发送消息
			this.SendMessage(new MsgTabChange(this.Provider.SelectedIndex, this.Provider.SelectedItem.Name)); 
		}
	}
}
