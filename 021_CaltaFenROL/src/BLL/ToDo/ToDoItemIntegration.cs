/*
 * Keeps one process-wide list of to-do sources, reached through Default, with at most one source
 * per resource code. Every method locks the list itself, so registration, removal, lookup and
 * listing from different threads do not interleave.
 */
using System.Collections;
using System.Collections.Generic;

namespace CaltaFen.ROL.BLL.ToDo
{
    /// <summary>
    /// 待办来源的登记处：按资源代码登记、注销和查找，按登记次序列出。
    /// </summary>
    public class ToDoItemIntegration : IToDoItemService
    {
        private static readonly ToDoItemIntegration _default = new ToDoItemIntegration();

        private readonly List<ToDoSource> _sources = new List<ToDoSource>();

        public static IToDoItemService Default
        {
            get { return _default; }
        }

        /// <summary>
        /// 同一代码再登记时替换原来的来源
        /// </summary>
        public void Register(ToDoSource rc)
        {
            lock (_sources)
            {
                int index = _sources.FindIndex(p => p.ToDoResourceCode == rc.ToDoResourceCode);
                if (index >= 0)
                {
                    // Replacing in place keeps the source at its original position in the
                    // registration order.
                    _sources[index] = rc;
                }
                else
                {
                    _sources.Add(rc);
                }
            }
        }

        public void UnRegister(string toDoResourceCode)
        {
            lock (_sources)
            {
                // Removes every source with that code; an unknown code removes nothing and raises
                // no error.
                _sources.RemoveAll(p => p.ToDoResourceCode == toDoResourceCode);
            }
        }

        public ToDoSource GetToDoSource(string toDoResourceCode)
        {
            lock (_sources)
            {
                // Returns null when no source has the code.
                return _sources.Find(p => p.ToDoResourceCode == toDoResourceCode);
            }
        }

        public void GetAllToDoSource(IList toDoResources)
        {
            lock (_sources)
            {
                // Appends to the caller's list without clearing it, so entries already there stay
                // in front.
                foreach (ToDoSource source in _sources)
                {
                    toDoResources.Add(source);
                }
            }
        }
    }
}
