/*
 * Reads the TxtImport module's setup from the portal definition and declares the parameters it
 * offers. GetTabAndModuleRef finds a tab and module by module type. GetParamsFromModule reads that
 * module's TaskGroup, TaskId and HasSqInfo values, which FileImport's FormModel uses to fill its
 * task lists. TxtImportModuleParameter defines those three parameters under the same names.
 */
using System;
using System.Collections.Generic;
using Portal.API;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.Common;
using Portal.API.Para;

using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport
{
    public class TxtImportHelper
    {
        #region suit methods
        public static void GetTabAndModuleRef(string moduleType, out string tabRef, out string moduleRef)
        {
            // Outputs are set first, so every early return leaves them as empty strings.
            tabRef = string.Empty;
            moduleRef = string.Empty;
            if (string.IsNullOrEmpty(moduleType))
            {
                return;
            }
            List<global::Portal.PortalDefinition.Tab> tabs = global::Portal.PortalDefinition.Load().FindAllTabByModuleType(moduleType);
            if (tabs == null || tabs.Count == 0)
            {
                return;
            }
            // Only the first matching tab and the first entry in that tab's module list are used.
            global::Portal.PortalDefinition.Module module = (global::Portal.PortalDefinition.Module)tabs[0].modules[0];
            tabRef = tabs[0].reference;
            moduleRef = module.reference;
        }

        public static void GetParamsFromModule(string tabRef, string moduleRef, out string[] taskGroups, out string[] taskIds, out bool hasSqInfo)
        {
            // Absent parameters leave both arrays null and the flag false.
            taskGroups = null;
            taskIds = null;
            hasSqInfo = false;

            List<global::Portal.ModulePara> moduleParas = global::Portal.API.Module.GetModuleParas(tabRef, moduleRef);
            // A repeated parameter name overwrites the earlier value.
            for (int i = 0; i < moduleParas.Count; i++)
            {
                if (moduleParas[i].name == "TaskGroup")
                {
                    // Values are semicolon-separated with empty entries dropped, so "A;;B;" yields
                    // ["A","B"].
                    taskGroups = moduleParas[i].value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                }
                if (moduleParas[i].name == "TaskId")
                {
                    taskIds = moduleParas[i].value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                }
                if (moduleParas[i].name == "HasSqInfo")
                {
                    // Only the exact string "1" sets the flag; "true" leaves it false.
                    hasSqInfo = moduleParas[i].value == "1";
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Parameter names here must equal the strings GetParamsFromModule compares: TaskGroup and
    /// TaskId as arrays, and HasSqInfo as a boolean.
    /// </summary>
    public class TxtImportModuleParameter : ModelParamType
    {
        public const string HasSqInfo = "HasSqInfo";

        public TxtImportModuleParameter()
            : base(FileImport.CurModuleType, new ParaDefine[] { new TaskGroupParaDefine("TaskGroup", ParaDataType.Array), 
                new TaskParaDefine("TaskId", ParaDataType.Array),new ParaDefine(HasSqInfo,ParaDataType.Boolean,"机构代码包含时期值") })
        {

        }
    }

}
