using System.Collections;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Client.Cache.UI.Profile
{
    /// <summary>
    /// Supplies system option declarations (SystemOptionAttribute) by option key, the key being
    /// SystemOptionManager.GetKey(code, group).
    /// </summary>
    internal interface ISystemOptionTypeProvider
    {
        /// <summary>
        /// 根据系统选项键获取选项属性
        /// </summary>
        SystemOptionAttribute GetSysOptionAttribute(string key);

        /// <summary>
        /// 根据系统选项键和任务获取选项属性
        /// </summary>
        SystemOptionAttribute GetSysOptionAttribute(string key, string taskid);

        /// <summary>
        /// 全部选项属性，以选项键为键
        /// </summary>
        Hashtable GetAllAttributeHashtable();

        /// <summary>
        /// 按键取多个选项属性
        /// </summary>
        SystemOptionAttribute[] GetSysOptionAttributeList(string[] keys);
    }
}
