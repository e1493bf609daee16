/*
 * Keeps a process-wide registry of block editor types keyed by Name. It is filled through the
 * extension point's Register and UnRegister overrides, or through the static methods they call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.UI.QueryPanel
{
    public class QueryBlockManagerService : ExtensionPoint
    {
        /// <summary>
        /// Static, so it is shared by every instance and request. Registering a second type with
        /// the same Name replaces the first.
        /// </summary>
        private static readonly Hashtable blockTypes = new Hashtable();


        public static void Register(BlockEditorType blockedtior)
        {
            blockTypes[blockedtior.Name] = blockedtior;
        }
        public static void UnRegister(BlockEditorType blockedtior)
        {
            blockTypes.Remove(blockedtior.Name);
        }


        /// <summary>
        /// The attribute must be a BlockEditorType. Otherwise the as-cast yields null, and reading
        /// Name then throws NullReferenceException.
        /// </summary>
        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            Register(attribute as BlockEditorType);
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            UnRegister((BlockEditorType)attribute);
        }

        public static int Count()
        {
            return blockTypes.Count;
        }

        public static List<BlockEditorType> GetAllBlockTypes()
        {
            List<BlockEditorType> blocktypes = new List<BlockEditorType>();

            foreach (object o in blockTypes.Values)
            {
                blocktypes.Add(o as BlockEditorType);
            }

            return blocktypes;
        }

        public static BlockEditorType GetBlockEditorType(string name)
        {
            // Returns null when no type is registered under name.
            BlockEditorType block = blockTypes[name] as BlockEditorType;

            return block;
        }
    }
}
