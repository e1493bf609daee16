/*
 * Keeps two maps, one from an indicator link to an ExcelStyle key and one from that key to its
 * GridCell, and carries the whole object inside a GridData by storing it in the grid's object slot
 * at (0, 0). AddNewCellStyle fills both maps, SetCellStyle writes a link's style into a chosen
 * grid slot, and GetCellDataTypeByGrid reads the object back from slot (0, 0) so other code
 * holding the same GridData can reach it.
 */
using System.Collections.Generic;
using com.miletra.grid;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Gridcell的数据类型对象
    /// </summary>
    public class CellDataType
    {
        /// <summary>
        /// Excel表样
        /// </summary>
        private Dictionary<DataLinkDefine, ExcelStyle> _dataLinkStyle = null;
        /// <summary>
        /// 单元格与指标的绑定关系
        /// </summary>
        private Dictionary<ExcelStyle, GridCell> _cellTypes = null;

        /// <summary>
        /// 获取当前对象中存储的单元格与指标的关联关系
        /// </summary>
        public Dictionary<ExcelStyle, GridCell> CellTypes
        {
            get
            {
                return _cellTypes;
            }
        }

        public CellDataType()
        {
            _cellTypes = new Dictionary<ExcelStyle, GridCell>();
            _dataLinkStyle = new Dictionary<DataLinkDefine, ExcelStyle>();
        }

        /// <summary>
        ///  将单元格与指标的绑定关系放置到GridData对象中，以便在其它工程中操作
        /// </summary>
        /// <param name="gridData"></param>
        public void SetCellDataTypeDicToGridData(GridData gridData)
        {
            // Slot (0, 0) is the place GetCellDataTypeByGrid reads back, so anything else stored
            // there later makes that lookup return null.
            gridData.setObj(0, 0, this);
        }

        /// <summary>
        /// 添加新的单元格与指标的绑定关系
        /// </summary>
        /// <param name="link">指标</param>
        /// <param name="cell">单元格</param>
        public void AddNewCellStyle(DataLinkDefine link, GridCell cell)
        {
            // Each call makes a fresh ExcelStyle that becomes the key joining the two maps;
            // Dictionary.Add throws ArgumentException if the same link is added twice.
            var styleno = new ExcelStyle();
            _dataLinkStyle.Add(link,styleno);
            _cellTypes.Add(styleno,cell);
        }

        public void SetCellStyle(DataLinkDefine link, int px, int py, GridCell cell, GridData gridData)
        {
            ExcelStyle styleno = new ExcelStyle();
            // When the link was never added, TryGetValue sets styleno to its default value, and
            // that default is what gets stored at (px, py).
            _dataLinkStyle.TryGetValue(link, out styleno);
            gridData.setObj(px,py,styleno);
        }

        /// <summary>
        /// 从GridData对象中获取单元格与指标的绑定关系(此方法用于模型对象引用其他工程)
        /// </summary>
        /// <param name="gridData"></param>
        /// <returns></returns>
        public static CellDataType GetCellDataTypeByGrid(GridData gridData)
        {
            if (gridData == null)
            {
                return null;
            }
            object obj = gridData.getObj(0, 0);
            // The is test also rejects a null slot, so an empty or foreign (0, 0) slot yields null
            // rather than a cast exception.
            if (!(obj is CellDataType))
            {
                return null;
            }
            return (CellDataType)obj;
        }
    }
}
