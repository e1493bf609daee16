/*
 * Lists the forms of a task as leaf tree items for choosing a form parameter. The constructor sets
 * the base ParaDefine fields with the define type "Form". GetScriptObjects is an iterator: it
 * first yields a "default" item titled "不设置". It then queries the given task's forms through an
 * authority-aware view control, yields one TreeItem per form and ends with DataItem.ON_SUCCESS.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using System.Collections.Generic;
using System.Linq;


namespace Portal.API.Para {
    /// <summary>
    /// 表单参数定义
    /// </summary>
    public class FormParaDefine : ParaDefine {
        /// <summary>
        /// 表单参数定义
        /// </summary>
        public FormParaDefine() {
        }

        /// <summary>
        /// 表单参数定义
        /// </summary>
        public FormParaDefine(string paramName, ParaDataType paramType) {
            this.ParamName = paramName;
            this.ParamType = paramType;
            this.ParamTitle = "表单";
            this.ParaDefineType = "Form";
        }

        public override IEnumerable<ResultData> GetScriptObjects(string taskGrp, int task, string period, IContext rolContext) {
            var treeitem = new TreeItem();
            treeitem.Key = "default";
            treeitem.HasChildren = false;
            treeitem.Title = "不设置";
            yield return treeitem;

            IRunTimeViewCtlWithAuthority runtimeViewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            var forms = runtimeViewCtrl.GetAllFormByTask(task);
            for (int i = 0; i < forms.Count; i++) {
                var formDefine = forms.ElementAt(i);
                treeitem = new TreeItem();
                // A form with ID 0 also gets the "default" key, so it shares that key with the
                // placeholder item. Any other ID becomes its decimal string; for example, 42 gives
                // "42".
                treeitem.Key = formDefine.ID == 0 ? "default" : formDefine.ID.ToString();
                treeitem.HasChildren = false;
                treeitem.Title = formDefine.Title;
                treeitem.ImgClassName = "";
                treeitem.ToolTip = string.Format("表单{{{0},{1}}}", formDefine.Code, formDefine.Title);
                yield return treeitem;
            }

            yield return DataItem.ON_SUCCESS;
        }
    }
}
