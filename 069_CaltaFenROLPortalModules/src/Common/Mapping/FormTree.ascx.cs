/*
 * Sets up a form tree on its first load; the mapping modules here embed it for form selection.
 * ModelName and Domain keep values set by a host, else take the query string, else fall back to
 * "FormTree" and "Client". The tree and data set model names are then derived from ModelName
 * through FormTreeConst, and fixed type names are assigned for the tree, the data set and the
 * form. The embedded data set control receives its model name, type and domain here.
 */
using CaltaFen.ROL.UI.Common.FormSelect.FormTree;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    /// <summary>
    /// 表单树,为不同模块提供默认的选择服务:具有转换能力的表单选择
    /// </summary>
    [UsingModelsAttribute(typeof(FormTreeModel), typeof(FormTreeDataSet), typeof(FormTreeFormModel))]
    public class FormTree : global::Portal.API.Module
    {
        /// <summary>
        /// Data set control; its model name and type are copied from the derived values set in
        /// Page_Load.
        /// </summary>
        protected WebDataSetControl FormTreeDataSet;

        protected string CallModuleName { get; set; }
        protected string BaseJs { get; set; }
        protected string TreeModelName { get; set; }
        protected string TreeModelType { get; set; }
        protected string TreeProviderType { get; set; }
        public string Domain { get; set; }
        protected string TreeDataSetModelName { get; set; }
        protected string TreeDataSetModelType { get; set; }
        /// <summary>
        /// Public so a host can assign it before this Page_Load runs. FieldMapping and
        /// FormulaMapping do this in their own Load, which fires first.
        /// </summary>
        public string ModelName { get; set; }
        protected string ModelType { get; set; }
        protected string ProviderType { get; set; }
        protected string ClientType { get; set; }
        protected string TreeClientType = "CaltaFen.ROL.UI.Controls.ITreeModel";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (string.IsNullOrEmpty(this.ModelName))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["ModelName"]))
                    {
                        this.ModelName = Request.QueryString["ModelName"];
                    }
                    else
                    {
                        this.ModelName = "FormTree";
                    }
                }

                if (string.IsNullOrEmpty(Domain))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["Domain"]))
                    {
                        Domain = Request.QueryString["Domain"];
                    }
                    else
                    { Domain = "Client"; }
                }

                // Both names are derived from ModelName, so whoever chooses ModelName also chooses
                // the tree and data set models.
                TreeModelName = FormTreeConst.GetFormTreeModelName(ModelName);
                TreeDataSetModelName = FormTreeConst.GetFormTreeDataSetModelName(ModelName);
                TreeDataSetModelType = typeof(FormTreeDataSet).FullName;
                FormTreeDataSet.ModelName = TreeDataSetModelName;
                FormTreeDataSet.ModelType = TreeDataSetModelType;
                TreeModelType = typeof(FormTreeModel).FullName;
                TreeProviderType = typeof(CaltaFen.ROL.UI.Controls.ITreeProvider).FullName;
                ModelType = typeof(FormTreeFormModel).FullName;
                ProviderType = typeof(IFormTreeFormProvider).FullName;
                ClientType = "CaltaFen.ROL.UI.Controls.IWebFormModel";
                // The data set's property is named Domains; it takes the single resolved Domain.
                FormTreeDataSet.Domains = Domain;

            }
        }
    }
}
