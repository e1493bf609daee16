using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using AxJQGridViewControl;
using CaltaFen.CommonControl;
using CaltaFen.CommonControl.Control.DragPanel;
using CaltaFen.ROL.Client.Query.GridBlock;
using JQGridViewControl;

namespace CaltaFen.ROL.Client.Query
{
    /// <summary>
    /// 查询表格的公共设置；实例用于在拖拉容器中按查询模板显示查询块表格（导出、打印）
    /// </summary>
    public class QueryGridEditor
    {
        /// <summary>
        /// 设置表格的横竖线框样式和颜色
        /// </summary>
        /// <param name="gridView">表格</param>
        /// <param name="edgeStyle">线框样式</param>
        /// <param name="color">线框颜色（0xRRGGBB 形式的 OLE 颜色）</param>
        public static void SetGridBorderStyle(AxJQGridView gridView, TxCellEdgeStyle edgeStyle, int color)
        {
            Color edgeColor = ColorTranslator.FromOle(color);
            gridView.HorzEdge = edgeStyle;
            gridView.VertEdge = edgeStyle;
            gridView.HorzEdgeColor = edgeColor;
            gridView.VertEdgeColor = edgeColor;
        }

        private DragContainer _dragContainer;
        private ConditionTreeCtrl _conditionTree;
        // The query template host: its model runs ModalChange, ExportExcel and PrintGridData.
        private QueryDataCtrl _queryData;
        // DragContainer numbers its blocks from 1 in the order they are added.
        private int _nextBlockId = 1;

        /// <summary>
        /// 绑定显示查询块的拖拉容器和全局条件控件
        /// </summary>
        public void Initialize(DragContainer dragContainer, ConditionTreeCtrl conditionTree)
        {
            _dragContainer = dragContainer;
            _conditionTree = conditionTree;
            _queryData = new QueryDataCtrl();
            _queryData.Visible = false;
            // The host sits beside the container so that its actions run in the same window.
            if (dragContainer.Parent != null)
            {
                dragContainer.Parent.Controls.Add(_queryData);
            }
        }

        /// <summary>
        /// 加载查询模板，按模板的查询块生成表格
        /// </summary>
        public void SetModalID(int modalId, int funType)
        {
            _queryData.ModalId = modalId;
            _queryData.FunType = funType;
            // -1: no block is selected, so every block of the template is queried.
            _queryData.CurrentQueryIndex = -1;
            _queryData.QueryAction("ModalChange", "正在查询数据...", true);
            ShowAlert();

            _conditionTree.RemoveAll();
            foreach (Control old in new List<Control>(BlockControls()))
            {
                _dragContainer.Controls.Remove(old);
                old.Dispose();
            }
            int top = 0;
            // GridDatas holds one grid per queried block, keyed by the block's position.
            foreach (KeyValuePair<int, string> grid in _queryData.GridDatas.OrderBy(p => p.Key))
            {
                int i = grid.Key;
                GridBlockCtrl block = new GridBlockCtrl();
                block.Top = top;
                block.Width = _dragContainer.ClientSize.Width;
                block.AddGridData(funType, grid.Value, ValueAt(_queryData.PageCounts, i),
                    ValueAt(_queryData.TotalCounts, i), ValueAt(_queryData.PageIndexs, i));
                block.SetBlockID(_nextBlockId++);
                _dragContainer.Controls.Add(block);
                top = block.Bottom;
            }
        }

        /// <summary>
        /// 把查询块的数据导出成Excel文件
        /// </summary>
        public void ExportGridData(string excelTitle)
        {
            _queryData.QueryAction("ExportExcel", "正在导出Excel...", false);
            ShowAlert();
            byte[] excelData = _queryData.ExcelData;
            if (excelData == null || excelData.Length == 0)
            {
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Excel文件(*.xls)|*.xls";
                dialog.FileName = excelTitle + ".xls";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllBytes(dialog.FileName, excelData);
                }
            }
        }

        /// <summary>
        /// 打印查询块的数据（逐个预览）
        /// </summary>
        public void PrintGridData()
        {
            _queryData.QueryAction("PrintGridData", "正在打印...", false);
            ShowAlert();
        }

        private IEnumerable<Control> BlockControls()
        {
            foreach (Control control in _dragContainer.Controls)
            {
                if (control is GridBlockCtrl)
                {
                    yield return control;
                }
            }
        }

        private static int ValueAt(Dictionary<int, int> values, int index)
        {
            int value;
            return values != null && values.TryGetValue(index, out value) ? value : 0;
        }

        // The model reports failures through AlertMessage; it is shown once and cleared.
        private void ShowAlert()
        {
            if (!string.IsNullOrEmpty(_queryData.AlertMessage))
            {
                CommonMsgDlg.WarnDlg(_queryData.AlertMessage);
                _queryData.AlertMessage = null;
            }
        }
    }
}
