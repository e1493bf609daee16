/*
 * Keeps a selected-key set for each tree id in the ASP.NET session, so a selection survives
 * between requests. All state lives under one session key, as a dictionary from customTreeId to a
 * HashSet. Instances hold nothing themselves, and every method needs HttpContext.Current with
 * session state available. SetEntityTreeNodes creates the dictionary on first use,
 * GetDefaultsNodes hands back copies, and DeleteEntityNodes blanks an entry.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace CaltaFen.ROL.UI.MultiChoiceTree
{ 
    public class MultiTreeNodesManager
    {
        /// <summary>
        /// Session key under which the whole dictionary is kept; every tree id shares it.
        /// </summary>
        private static readonly string EntityTreeSession = "MultiTreeSession";

        /// <summary>
        /// 获取默认选中节点
        /// </summary>
        /// <param name="customTreeId">树型自定义Id（唯一）</param>
        /// <returns></returns>
        public HashSet<string> GetDefaultsNodes(string customTreeId)
        {
            if (string.IsNullOrEmpty(customTreeId))
            {
                throw new ArgumentNullException("customTreeId");
            }

            // Returns an empty set when the dictionary is absent, when the id has no entry, or
            // when DeleteEntityNodes has nulled the entry; otherwise it returns a new set with the
            // same keys.
            var defaultNodes = new HashSet<string>();
            var entityTreeSessions = GetEntityTreeSessions();
            if (entityTreeSessions != null && entityTreeSessions.ContainsKey(customTreeId))
            {
                var nodes = entityTreeSessions[customTreeId];
                if (nodes != null)
                {
                    foreach (var n in nodes)
                    {
                        defaultNodes.Add(n);
                    }
                }
            }
            return defaultNodes;
        }

        /// <summary>
        /// 设置默认选中节点集合
        /// </summary>
        /// <param name="customTreeId">树型自定义Id（唯一）</param>
        /// <param name="selected">选中节点集合</param>
        public void SetEntityTreeNodes(string customTreeId, HashSet<string> selected)
        {
            if (string.IsNullOrEmpty(customTreeId))
            {
                throw new ArgumentNullException("customTreeId");
            }

            // The dictionary must exist before SetEntitySession runs, because that method indexes
            // into it without a null check.
            if (HttpContext.Current.Session[EntityTreeSession] == null)
            {
                IDictionary<string, HashSet<string>> entityTreeSessions = new Dictionary<string, HashSet<string>>();
                HttpContext.Current.Session[EntityTreeSession] = entityTreeSessions;
            }

            SetEntitySession(customTreeId, selected);
        }

        /// <summary>
        /// 获取树型显示选中项节点session
        /// </summary>
        /// <returns></returns>
        private IDictionary<string, HashSet<string>> GetEntityTreeSessions()
        {
            var entityTreeSessions = (IDictionary<string, HashSet<string>>)
                HttpContext.Current.Session[EntityTreeSession];
            return entityTreeSessions;
        }

        /// <summary>
        /// 添加/修改一个选中项节点
        /// </summary>
        /// <param name="entityFlag">业务实体唯一标识（KEYGUID）</param>
        /// <param name="initNodes"></param>
        private void SetEntitySession(string entityFlag, HashSet<string> initNodes)
        {
            var entityTreeSessions = GetEntityTreeSessions();
            // Stores the caller's own set object, replacing any earlier entry for the id.
            entityTreeSessions[entityFlag] = initNodes;
        }

        /// <summary>
        /// 删除一个选中项节点集合
        /// </summary>
        /// <param name="customTreeId">树型自定义Id（唯一）</param>
        public void DeleteEntityNodes(string customTreeId)
        {
            if (string.IsNullOrEmpty(customTreeId))
            {
                throw new ArgumentNullException("customTreeId");
            }

            var entityTreeSessions = GetEntityTreeSessions();
            if (entityTreeSessions != null)
            {
                // The key is kept with a null value rather than removed; GetDefaultsNodes treats
                // this the same as a missing entry.
                entityTreeSessions[customTreeId] = null;
            }
        }
    }
}
