using System.Collections;
using System.Collections.Generic;

namespace CaltaFen.ROL.Survey.Common
{
    /// <summary>
    /// 控件集合
    /// </summary>
    public interface IControlCollection : IEnumerable<ICtrlBase>
    {
        /// <summary>
        /// 获取C列的Option
        /// </summary>
        /// <returns></returns>
        IEnumerable<ICtrlBase> GetAllOptions();

        /// <summary>
        /// 增加控件
        /// </summary>
        /// <param name="ctrlBase">Ctrl定义</param>
        void AddCtrl(ICtrlBase ctrlBase);

        /// <summary>
        /// 清空控件
        /// </summary>
        void ClearAll();

        /// <summary>
        /// 移除控件
        /// </summary>
        /// <param name="dimension">列</param>
        void Remove(string dimension);

        /// <summary>
        /// 检查控件是否存在
        /// </summary>
        /// <param name="dimension">列</param>
        /// <returns>是否存在</returns>
        bool ContainsKey(string dimension);

        /// <summary>
        /// 取控件
        /// </summary>
        /// <param name="dimension">列</param>
        /// <returns>控件</returns>
        ICtrlBase this[string dimension]
        {
            // Topics check ContainsKey before writing, and they null-check what this indexer
            // returns.
            get;
        }
    }
}
