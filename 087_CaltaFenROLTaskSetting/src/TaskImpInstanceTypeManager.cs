/*
 * Keeps a process-wide table of task implementation instance types, keyed by each register
 * attribute's Key. The extension framework fills it through Register and empties it through
 * UnRegister, passing an assembly and its attribute. Both methods lock the static dictionary
 * itself, so concurrent registrations and removals do not interleave.
 */
using System.Reflection;
using CaltaFen.Framework.Asm;
using System.Collections.Generic;

namespace CaltaFen.ROL.TaskSetting
{
    public class TaskImpInstanceTypeManager : ExtensionPoint
    {
        /// <summary>
        /// 100 is only the initial capacity, and the table grows past it.
        /// </summary>
        public static readonly Dictionary<string, TaskImpInstanceTypeRegister> DictionaryTaskImpInstanceTypes = new Dictionary<string, TaskImpInstanceTypeRegister>(100);

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            TaskImpInstanceTypeRegister register = (TaskImpInstanceTypeRegister)attribute;
            lock (DictionaryTaskImpInstanceTypes)
            {
                // The first registration of a key wins, and a later attribute with the same Key is
                // ignored rather than replacing the entry or throwing. A null Key makes
                // ContainsKey throw ArgumentNullException.
                if (!DictionaryTaskImpInstanceTypes.ContainsKey(register.Key))
                {
                    DictionaryTaskImpInstanceTypes.Add(register.Key, register);
                }
            }
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            TaskImpInstanceTypeRegister register = (TaskImpInstanceTypeRegister)attribute;
            lock (DictionaryTaskImpInstanceTypes)
            {
                // Removal is by key alone, so removing any attribute with a matching Key drops the
                // entry, even if a different attribute added it.
                DictionaryTaskImpInstanceTypes.Remove(register.Key);
            }
        }
    }
}
