/*
 * Builds the period-mapping grid and moves its contents between the grid and the session mapping.
 * Row 1 is a header. Each data row r (2 to count+1) shows period r−2 in dictionary order: title in
 * column 1, code in column 2, mapped platform code in column 3. Region and data-link ids bind
 * cells to the keys "row_col" in form region "00". LoadFormData fills those keys from the session
 * mapping, and SaveFormData reads them back and merges the non-empty values. All row positions
 * depend on the order of PeriodCodeToTitle, which is fetched once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using com.miletra.grid;

using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;

using IGridDataSource = com.miletra.grid.IGridDataSource;

namespace CaltaFen.ROL.UI.Common.Mapping.PeriodMapping
{
    /// <summary>
    /// grid数据处理类，用于加载grid数据和保存grid数据(1.时期映射表,2.任务映射表)
    /// </summary>
    public class PeriodMappingGridSource : IGridDataSource, ITDAttributeAdapter
    {
        /// <summary>
        /// Editability by zero-based column. It is shared by all instances and filled once by the
        /// static constructor.
        /// </summary>
        private static readonly Dictionary<int, bool> _edit;

        private readonly PeriodGridArguments _periodGridArguments;
        
        /// <summary>
        /// 时期编码到标题的映射关系
        /// </summary>
        public readonly Dictionary<string, string> PeriodCodeToTitle;

        /// <summary>
        /// Returned through AttributeNames. GetAttrValue answers only "iM" with a value; every
        /// other name gets an empty string.
        /// </summary>
        private string[] _attributeNames = new[] { "dF", "iM", "vM" };

        static PeriodMappingGridSource()
        {
            _edit = new Dictionary<int, bool>(3) { 
                {0, false},//前两列用于区分，固定不能修改
                {1, false},
                {2, true}//第三列对应映射的时期编码，可以修改
            };
        }

        /// <summary>
        /// 构造PeriodMappingProvider
        /// </summary>
        internal PeriodMappingGridSource(PeriodGridArguments periodGridArguments, IContext context)
        {
            this._periodGridArguments = periodGridArguments;
            // Queries titles once per instance, so periods added to the task later appear only in
            // a new source.
            this.PeriodCodeToTitle = PeriodGridArguments.GetPeriodCode2Title(periodGridArguments.TaskId, context);
        }


        /// <summary>
        /// 获得当前的Form Id
        /// </summary>
        /// <returns></returns>
        public virtual int GetFormId()
        {
            // ToBinary gives a 64-bit value, and the cast keeps only its low 32 bits. The id
            // changes from call to call but can be negative.
            return (int)DateTime.Now.ToBinary();
        }
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="formData">对应grid表格数据</param>
        /// <returns>保存是否成功</returns>
        public bool SaveFormData(FormData formData)
        {
            if (formData == null)
            {
                throw new ArgumentException("表格数据为空，请先于客户端StoreData");
            }
            var formDataFixeds = (FormDataFixed)formData.Fixed;
            // "00" is the region id that GetRegionId gives to every data cell.
            var idFormDataRegion = (FormDataFixedRegion)formDataFixeds["00"];
            int rowCounts = this.GetRowCount();
            var keyValues = new List<KeyValue>(rowCounts);
            //为啥从2开始切不加1呢? 因为第一行是标题 这里可以参考GetGridData
            for (var rowIndex = 2; rowIndex < rowCounts + 2; rowIndex++)
            {
                // Column 2 holds the period code and column 3 the mapped code. For example, with
                // three periods the loop reads "2_2"/"2_3" through "4_2"/"4_3".
                string colNum = string.Format("{0}_{1}", rowIndex, 2);//原始时期
                string key = idFormDataRegion[colNum].Value;

                colNum = string.Format("{0}_{1}", rowIndex, 3);//原始时期映射列
                string value =  idFormDataRegion[colNum].Value;
                var keyValue = new KeyValue(key, value);
                keyValues.Add(keyValue);
            }
            SaveKeyValues(keyValues);
            return true;
        }

        /// <summary>
        /// 保存时期编码方法
        /// </summary>
        /// <param name="keyValues">保存的时期编码列表</param>
        private void SaveKeyValues(List<KeyValue> keyValues)
        {
            // Add would throw on a repeated code. Codes come from the read-only second column, so
            // duplicates are not expected here.
            var newMapping = new Dictionary<string, string>(keyValues.Count);
            foreach (var keyValue in keyValues)
            {
                if (!string.IsNullOrEmpty(keyValue.Value))
                {
                    newMapping.Add(keyValue.Key, keyValue.Value);
                }
            }
            // Merges into the session instance this source was built with. Blank cells leave
            // earlier mappings unchanged.
            PeriodGridArguments.ModifyMapping(newMapping, this._periodGridArguments);
        }

        /// <summary>
        /// 获得行数 
        /// </summary>
        /// <returns></returns>
        private int GetRowCount()
        {
            return PeriodCodeToTitle.Count;
        }

        /// <summary>
        /// 获得列数 
        /// </summary>
        /// <returns></returns>
        private int GetColCount()
        {
            return 3;
        }

        /// <summary>
        /// 单元格是否可以编辑
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool CanEdit(int index)
        {
            // Valid only for 0 to 2; any other index throws KeyNotFoundException.
            return _edit[index];
        }


        /// <summary>
        /// 获得某个单元格的值
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        private string GetGridCellValue(int rowIndex, int colIndex)
        {
            // Column 0 is the title and column 1 the code, both at the same dictionary position.
            // Column 2 is not handled here.
            switch (colIndex)
            {
                case 0:
                    return PeriodCodeToTitle.Values.ElementAt(rowIndex);
                case 1:
                    return PeriodCodeToTitle.Keys.ElementAt(rowIndex);
                default:
                    throw new ArgumentOutOfRangeException("colIndex");
            }
        }

        /// <summary>
        /// 获得某个单元格的值
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        private string GetFormCellValue( int rowIndex, int colIndex)
        {
            // The third column comes from the session mapping, so it reflects edits that are saved
            // but not yet shown in the grid.
            if (colIndex == 2)
            {
                var periodCode = PeriodCodeToTitle.Keys.ElementAt(rowIndex);
                return this._periodGridArguments.GetPeriodValue(periodCode);
            }
            return GetGridCellValue(rowIndex, colIndex);
        }

        /// <summary>
        /// grid请求对应的表单数据(页头数据，也就是Form数据)
        /// </summary>
        /// <returns>对应grid表格数据</returns>
        public FormData LoadFormData()
        {
            var formData = new FormData();

            var formDataFixeds = (FormDataFixed)formData.Fixed;
            var idFormDataRegion = (FormDataFixedRegion)formDataFixeds["00"];

            // The +1 makes the loop bound the last data row. For two periods, rows 2 and 3 are
            // filled.
            int rowCounts = GetRowCount() + 1;
            int colCounts = GetColCount();
            string colNum = string.Empty;

            //为啥从2开始切不加1呢? 因为第一行是标题 这里可以参考GetGridData
            for (var rowIndex = 2; rowIndex <= rowCounts; rowIndex++)
            {
                for (var colIndex = 1; colIndex <= colCounts; colIndex++)
                {
                    colNum = string.Format("{0}_{1}", rowIndex, colIndex);
                    var formDataCell = idFormDataRegion[colNum];
                    // Grid coordinates are one-based and start after the header, so rowIndex−2 and
                    // colIndex−1 turn them into zero-based data positions.
                    formDataCell.Value = GetFormCellValue(rowIndex - 2, colIndex - 1);
                }
            }
            return formData;
        }

        #region " ITDAttributeAdapter 方法 "

        /// <summary>
        /// 标识单位是否是千分之，如果为true就是千分之一
        /// </summary>
        public bool IsPermillage { get; set; }

        public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
        {
            if (attrName == "iM")
            {
                // For "iM", every row above 0 in column 3 gets "1", and all other cells get an
                // empty string.
                if (rowNum > 0)//行数大于0,则iM为真,说明此行不能修改, Readeonly属性被设置为true, attrName可以参考主界面控制权限的代码
                {
                    if (colNum == 3)//列数等于3,对应第三列
                    {
                        return "1";//返回1,第三列不能修改
                    }
                }
            }
            return string.Empty;
        }

        public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
        }

        #endregion

        #region " IGridDataSource 方法"

        /// <summary>
        /// 获得区域Id,在不需要的时候返回null
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <returns></returns>
        public string GetRegionId(GridData gridData, int rowNum, int colNum)
        {
            // Only data cells, rows 2 to count+1 and columns 1 to 3, belong to form region "00".
            // The header row and anything outside the grid get null.
            if (rowNum > 1 && rowNum <= this.GetRowCount() + 1 &&
                colNum > 0 && colNum <= this.GetColCount())
            {
                return "00";
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获得数据绑定Id,在不需要的时候返回null
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <returns></returns>
        public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
        {
            if (rowNum > 1 && rowNum <= this.GetRowCount() + 1 &&
                colNum > 0 && colNum <= this.GetColCount())
            {
                // For example, row 3 column 2 gives "3_2", the same key format LoadFormData and
                // SaveFormData use.
                return string.Concat(rowNum, "_", colNum);
            }
            else
            {
                //可能是1,1行,第一个固定行,第一列(表头)等情况, 返回空与返回null一样
                return string.Empty;
            }
        }

        /// <summary>
        /// 锁定行
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <returns></returns>
        public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
        {
            return string.Empty;
        }

        public string GetRegionKind(GridData gridData, int rowNum, int colNum)
        {
            return null;
        }

        /// <summary>
        /// 加载Grid数据
        /// </summary>
        /// <returns></returns>
        public GridData LoadGridData()
        {
            
            var vColCount = this.GetColCount();
            var vRowCount = this.GetRowCount() + 1;// 多出一行

            // The cells written use columns 1 to 3 and rows 1 to count+1, and the sizes passed are
            // 4 and count+2.
            var gridData = new GridData(vColCount + 1, vRowCount + 1);
            // Keeps the top two rows in view while scrolling.
            gridData.LockTopRow = 2; // 锁定上面两行显示

            gridData.setColWidths(1, 500);// 给第一列赋宽度
            gridData.setColWidths(2, 100);// 给第二列赋宽度
            gridData.setColWidths(3, 100);// 给第三列赋宽度

            #region 第一行

            // Header cells are set to disallow modifying, selecting, input and writing.
            var cell1 = gridData.getCellEx(1, 1);
            var cell2 = gridData.getCellEx(2, 1);
            var cell3 = gridData.getCellEx(3, 1);

            cell1.CanModify = false;
            cell1.CanSelect = false;
            cell1.CanInput = false;
            cell1.CanWrite = false;
            cell1.HorzAlign = (int)TextAlignments.Center;
            cell1.BackColor = BaseMappingConst.GetColor("ButtonFace");
            cell1.ShowText = string.Format("{0}时期标题", LoginOptions.PortalTitle);

            cell2.CanModify = false;
            cell2.CanSelect = false;
            cell2.CanInput = false;
            cell2.CanWrite = false;
            cell2.HorzAlign = (int)TextAlignments.Center;
            cell2.BackColor = BaseMappingConst.GetColor("ButtonFace");
            cell2.ShowText = string.Format("{0}时期代码", LoginOptions.PortalTitle);

            cell3.CanModify = false;
            cell3.CanSelect = false;
            cell3.CanInput = false;
            cell3.CanWrite = false;
            cell3.HorzAlign = (int)TextAlignments.Center;
            cell3.BackColor = BaseMappingConst.GetColor("ButtonFace");
            cell3.ShowText = "平台时期代码";

            gridData.setCell(1, 1, cell1);
            gridData.setCell(2, 1, cell2);
            gridData.setCell(3, 1, cell3);

            #endregion

            //为啥从2开始切不加1呢? 因为第一行是标题 这里可以参考SaveData
            for (var rowIndex = 2; rowIndex < vRowCount + 1; rowIndex++)
            {
                for (var colIndex = 1; colIndex <= vColCount; colIndex++)
                {
                    var cell = gridData.getCellEx(colIndex, rowIndex);

                    // The cell flags come from _edit. For columns 1 and 2 they are off, and for
                    // column 3 they are on.
                    var canEdit = this.CanEdit(colIndex - 1);
                    cell.CanModify = canEdit;
                    cell.CanRead = true;
                    cell.CanInput = canEdit;
                    cell.CanWrite = canEdit;
                    //这样可以将编辑框的行为以数字限制(多大的数字，或者不能输入数字)
                    cell.DataType = (int)CellType.Number;
                    // The last column is left blank here; its values arrive through LoadFormData
                    // instead.
                    if (colIndex != vColCount)
                    {
                        cell.ShowText = this.GetGridCellValue(rowIndex - 2, colIndex - 1);
                    }
                    else//第三列.iM为真不允许修改
                    {
                        cell.ShowText = string.Empty;
                    }
                    gridData.setCell(colIndex, rowIndex, cell);
                }
            }
            return gridData;
        }
        /// <summary>
        /// Returns the array set in the field initializer; callers receive the same array instance
        /// each time.
        /// </summary>
        public string[] AttributeNames { get { return _attributeNames; } }
        #endregion

    }
}
