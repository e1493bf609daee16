/*
 * Hosts a query grid editor inside the designer-built drag container and condition bar. DoLoadData
 * reads a template id from the form's fixed data, binds it to the grid editor when positive, and
 * records it in ModalId. Export and print run only when ModalId is positive, so they warn until a
 * template is loaded.
 */
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.Plugin;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.DataInput.FormEditor
{

    public partial class FormAnalysisEditorCtrl : FormEditorCtrlBase, IDocumentFormEditor
    {

        #region 变量

        /// <summary>
        /// 查询模板ID
        /// </summary>
        public int ModalId { get; private set; }
        /// <summary>
        /// 查询网格
        /// </summary>
        private Client.Query.QueryGridEditor _gridEditor;

        private const string Const_QueryModal = "QueryModal";

        /// <summary>
        /// Passed unchanged as the second argument of SetModalID.
        /// </summary>
        private const int FunType = 0;

        #endregion        

        #region 构特方法
        /// <summary>
        /// 构特方法
        /// </summary>
        public FormAnalysisEditorCtrl()
        {
            // Must run first so that dragContainer and globalConditionCtrl exist before Initialize
            // receives them.
            InitializeComponent();
            this._gridEditor = new Client.Query.QueryGridEditor();
            this._gridEditor.Initialize(this.dragContainer, this.globalConditionCtrl);
        }

        #endregion

        #region 覆盖基类方法

        /// <summary>
        /// 初始化表单
        /// </summary>
        /// <param name="formData"></param>
        public override void DoLoadData(FormData formData)
        {
            // Fixed is expected to be a Dictionary<string, object>; any other type makes this null
            // and leaves modalId at 0.
            Dictionary<string, object> dwQueryInfo = formData.Fixed as Dictionary<string, object>;
            int modalId = 0;
            // The value is parsed from its ToString, so an int 5 or a string "5" both give 5.
            // Values such as "abc", 0 or -3 skip binding.
            if (dwQueryInfo != null && dwQueryInfo.ContainsKey(Const_QueryModal) && dwQueryInfo[Const_QueryModal] != null
                && int.TryParse(dwQueryInfo[Const_QueryModal].ToString(), out modalId) && modalId > 0)
            {
                _gridEditor.SetModalID(modalId, FunType);
            }
            // Set even when binding was skipped. For example, -3 parses and stays -3, which later
            // checks treat as no template because they require a value above 0.
            this.ModalId = modalId;
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="excelTitle"></param>
        public void ExportExcel(string excelTitle)
        {
            // Before DoLoadData binds a template, ModalId is 0, so this shows the warning instead.
            if (this.ModalId > 0)
            {
                this._gridEditor.ExportGridData(excelTitle);
            }
            else
            {
                CommonControl.CommonMsgDlg.WarnDlg("该查询表未设置查询模板，无法导出Excel。");
            }
        }

        /// <summary>
        /// 打印
        /// </summary>
        public override void Print()
        {
            if (this.ModalId > 0)
            {
                this._gridEditor.PrintGridData();
            }
            else
            {
                CommonControl.CommonMsgDlg.WarnDlg("该查询表未设置查询模板，无法导出Excel。");
            }
        }
        #endregion

    }

}
