/*
 * Keeps a process-wide registry of workspace type definitions keyed by type code. Each definition
 * is an extension attribute carrying a type code and a URL. The extension-point overrides receive
 * such attributes with their assembly and pass them to the static table, which Get reads back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.UI.DataInput.New.Workspace
{
    public class WorkspaceTypeDefine : ExtensionAttribute
    {
        public string TypeCode { get; set; }

        public string Url { get; set; }

        public WorkspaceTypeDefine(string typeCode,string url)
        {
            TypeCode = typeCode;
            Url = url;
        }
    }

    public class WorkspaceTypeService: ExtensionPoint
    {
        private readonly static System.Collections.Hashtable Defines = new System.Collections.Hashtable();
        
        public static void Register(WorkspaceTypeDefine define)
        {
            // A later registration with the same code replaces the earlier one; a null define
            // fails when TypeCode is read.
            Defines[define.TypeCode] = define;
        }

        public static void UnRegister(string typeCode)
        {
            Defines.Remove(typeCode);
        }

        public static WorkspaceTypeDefine Get(string typeCode)
        {
            // An unknown code gives null rather than an exception; a null code makes the Hashtable
            // throw ArgumentNullException.
            if (Defines.ContainsKey(typeCode))
            {
                return Defines[typeCode] as WorkspaceTypeDefine;
            }
            return null;
        }

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            Register(attribute as WorkspaceTypeDefine);
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            UnRegister(((WorkspaceTypeDefine)attribute).TypeCode);
        }
    }
}
