using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.FormulaBuild.Model.FormulaBuild {
    /// <summary>
    /// _WebFormEditor的Model接口
    /// </summary>
    [ModelProvider(typeof(FormulaPanelProvider))]
    public interface IFormulaPanelProvider : IWebFormProvider {
        /// <summary>
        /// 调查表显示模式
        /// </summary>
        string SurveyShowMode {
            // This is the only readable member; the other properties only send values to the page.
            get;
        }

        /// <summary>
        /// 选中的表单类型
        /// </summary>
        string SelectFormType {
            set;
        }

        /// <summary>
        /// 调查表表单类型
        /// </summary>
        string SurveyFormType {
            set;
        }
        /// <summary>
        /// 显示grid表格模式 列表or表格
        /// </summary>
        string ShowGridMode {
            set;
        }
        /// <summary>
        /// 表格html
        /// </summary>
        string SurveyFormGridHtml {
            set;
        }
        /// <summary>
        /// 传送到前台调查表选项Json
        /// </summary>
        string[] SurveyOptionJsons {
            // Each element is a separate JSON string, one per survey option.
            set;
        }

        /// <summary>
        /// 传送到前台调查表选项Json
        /// </summary>
        string[] SurveyTreeAllNodeJsons {
            // Each element is one JSON-serialized tree node.
            set;
        }

        /// <summary>
        /// 提示
        /// </summary>
        string AlertMessage {
            set;
        }

    }
}
