/*
 * Answers a batch of system option lookups: each key in Keys is split on '|', and its value lands
 * in ResultOptionValues at the same index. Any other action name is ignored.
 */
using System;
using CaltaFen.ROL.CS.CacheModels.Common;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.CS.CacheModels
{
    /// <summary>
    /// 系统选项缓存的服务端模型（028 SystemOptionCtrl 的 ModelNSystemOptionCache）：GetOptions 按 Keys 的每个键
    /// （"代码|分组" 或 "代码|分组|任务ID"）取系统选项的值，依次放入 ResultOptionValues。
    /// </summary>
    public class SystemOptionCacheModel : CaltaFen.ROL.UI.Core.Model
    {
        public override void Action(string name)
        {
            if (name != ModelConst.SystemOptionCacheModel.ActionGetOptions)
            {
                return;
            }
            var keys = (string[])Provider[ModelConst.SystemOptionCacheProviderConst.Keys] ?? new string[0];
            var values = new Object[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                // "A|B|7" uses the three-argument lookup, "A|B" the two-part one, and a bare "A"
                // passes null as the second part.
                string[] items = keys[i].Split('|');
                values[i] = items.Length > 2
                    ? SystemOptionManager.GetSystemOptionValue<Object>(items[0], items[1], items[2])
                    : SystemOptionManager.GetSystemOptionValue<Object>(items[0], items.Length > 1 ? items[1] : null);
            }
            Provider[ModelConst.SystemOptionCacheProviderConst.ResultOptionValues] = values;
        }
    }
}
