/*
 * A serializable message giving a workspace type code, with constants for the grid and document
 * codes, and a user-data dictionary that starts empty with room for four entries.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class WorkspaceLoad
    {
        public const String Type_Grid = "grid";
        public const String Type_Document = "document";


        public String TypeCode { get; set; }

        public Dictionary<String, Object> UserData { get; set; }

        public WorkspaceLoad(String typeCode)
        {
            TypeCode = typeCode;
            UserData = new Dictionary<String, object>(4);
        }

        public static string MsgTypeStr = typeof(WorkspaceLoad).FullName;
    }
}
