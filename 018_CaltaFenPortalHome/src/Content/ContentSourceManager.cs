/*
 * Keeps a process-wide registry of content sources: the extension-point Register and UnRegister
 * overrides add and remove ContentSourceDefine attributes in one static list, which callers read
 * whole or as group ids.
 */
using System.Collections.Generic;
using System.Reflection;

using CaltaFen.Framework.Asm;

namespace CaltaFen.Portal.Home.Content
{
   public class ContentSourceManager : ExtensionPoint
    {
        /// <summary>
        /// Static, so one list is shared by every manager instance and caller; registering the same
        /// attribute twice lists it twice.
        /// </summary>
        private static List<ContentSourceDefine> _AllSource = new List<ContentSourceDefine>();

        public static List<ContentSourceDefine> QueryAllSource()
        {
            // Returns the live list, so callers see later registrations and can change it.
            return _AllSource;
        }
        public static List<string> VirGroupIds()
        {
            // One id per registered source in registration order, with duplicates and null ids
            // kept.
            List<string> virgroupids = new List<string>();
            foreach (ContentSourceDefine item in _AllSource)
            {
                virgroupids.Add(item.GroupId);
            }
            return virgroupids;
        }
        private static void Register(ContentSourceDefine attribute)
        {
            _AllSource.Add(attribute);
        }
        private static void UnRegister(ContentSourceDefine attribute)
        {
            _AllSource.Remove(attribute);
        }

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            // An attribute of any other type fails the cast with InvalidCastException.
            Register((ContentSourceDefine)attribute);
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            UnRegister((ContentSourceDefine)attribute);
        }

    }
}
