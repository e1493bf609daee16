/*
 * Base for reading and writing stored control strings. Every derived query funnels down to
 * getControlString or getControlStringsByActor, so overriding those two decides how the batch and
 * resource queries behave. Members that are not overridden fail with NotSupportedException naming
 * the concrete type.
 */
using System;
using System.Collections;

namespace com.miletra.authority.control
{
    /// <summary>
    /// 控制串的存取。控制串每个操作一个字符（见 ControlDataPacking）。
    /// 子类至少给出单个控制串的读取；能列举与写入的存储再覆盖相应的方法，
    /// 按参与者取被允许、被拒绝的资源由按参与者列举得出。
    /// </summary>
    public abstract class ControlStringDAO : ControlStringLoader
    {
        /// <summary>参与者对资源（或资源组）的控制串，没有设置时为 null</summary>
        public abstract string getControlString(int actorKey, object resItemKey);

        /// <summary>存储里只有参与者自己的设置，没有继承来的部分</summary>
        public virtual string getControlString(int actorKey, object resourceKey, bool getInheritedOnly)
        {
            // A true flag yields null; false falls through to the two-argument read.
            return getInheritedOnly ? null : getControlString(actorKey, resourceKey);
        }

        public virtual void getControlStringsByActor(int actorKey, Hashtable resourceCtrlStrings)
        {
            throw new NotSupportedException(GetType().Name + " 不能按参与者列举控制串");
        }

        public virtual void getControlStringsByResource(object resKey, SortedList resourceCtrlStrings)
        {
            throw new NotSupportedException(GetType().Name + " 不能按资源列举控制串");
        }

        /// <summary>写入参与者对资源的控制串</summary>
        public virtual void setControlString(int actorKey, object resItemKey, string controlString)
        {
            throw new NotSupportedException(GetType().Name + " 不能写入控制串");
        }

        public virtual void getControlStrings(IList actorsKey, IList resourcesKey, IList controlStrings)
        {
            // Runs in actor-major order. For 2 actors and 3 resources, up to 6 strings are
            // appended; missing ones are skipped and identical strings are not merged. Each actor
            // key is unboxed as int.
            foreach (object actorKey in actorsKey)
            {
                foreach (object resourceKey in resourcesKey)
                {
                    string controlString = getControlString((int)actorKey, resourceKey);
                    if (controlString != null)
                        controlStrings.Add(controlString);
                }
            }
        }

        public virtual void getAllowActResources(IList actorsKey, int operationID, IList resourcesKey)
        {
            getActResources(actorsKey, operationID, resourcesKey, true);
        }

        public virtual void getForbidActResources(IList actorsKey, int operationID, IList resourcesKey)
        {
            getActResources(actorsKey, operationID, resourcesKey, false);
        }

        /// <summary>
        /// Each actor's strings are listed into a fresh table, so without an overridden
        /// getControlStringsByActor this throws NotSupportedException.
        /// </summary>
        private void getActResources(IList actorsKey, int operationID, IList resourcesKey, bool allow)
        {
            foreach (object actorKey in actorsKey)
            {
                Hashtable strings = new Hashtable();
                getControlStringsByActor((int)actorKey, strings);
                foreach (DictionaryEntry entry in strings)
                {
                    string controlString = entry.Value as string;
                    // Non-string values, and an operationID outside the string, are skipped rather
                    // than failing. Example: for "55", operation 2 is ignored.
                    if (controlString == null || operationID < 0 || operationID >= controlString.Length)
                        continue;
                    ControlData data = new ControlData(controlString[operationID]);
                    // Only the raw flag is tested, not isAllowAct. A 'B' character (allow and
                    // refuse act) therefore lists the resource in both the allowed and the
                    // forbidden result. Contains keeps each key once, even across several actors.
                    if ((allow ? data.AllowAct : data.RefuseAct) && !resourcesKey.Contains(entry.Key))
                        resourcesKey.Add(entry.Key);
                }
            }
        }
    }
}
