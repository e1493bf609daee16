using System.Collections.Generic;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;

namespace CaltaFen.ROL.UI.Common.Mapping
{
    /// <summary>
    /// 表格操作
    /// </summary>
    public interface IMappingOperation
    {
        /// <summary>
        /// 增加一组映射数据
        /// </summary>
        /// <param name="addItems"></param>
        void AddMappingItems(List<KeyValue> addItems);

        /// <summary>
        /// 转换当前页
        /// </summary>
        /// <param name="pageNum"></param>
        void ChangePage(int pageNum, int totalPageCount);

        /// <summary>
        /// 刷新界面
        /// </summary>
        void RefreshUi();
    }
}
