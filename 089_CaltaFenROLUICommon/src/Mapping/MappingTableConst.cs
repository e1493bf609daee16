/*
 * Constants for the mapping table control: request parameter names, the common model and domain
 * names, a session key, the control's folder and the command names the grid sends.
 * GetMappingTableUrl combines them into the control's address.
 */
using System.Web;
namespace CaltaFen.ROL.UI.Common.Mapping
{
    public class MappingTableConst
    {
        public const string ClientType = "MappingTableGrid";

        public const string RequestModuleCallType = "ModuleCallType";

        public const string RequestModelName = "ModelName";

        public const string RequestDomain = "Domain";

        public const string CommonModelName = "MappingGridTableModel";

        public const string Domain = "Mapping";

        public const string SessionSouceData = "SessionSouceData";

        public const string MappingTableUrl = "~/Modules/Common/Mapping/";
        
        /// <summary>
        /// Arguments are inserted as given. Example: ('M', 'Save', 'D') gives
        /// '~/Modules/Common/Mapping/MappingTable.ascx?ModuleCallType=Save&amp;ModelName=M&amp;Domain=D'.
        /// The model name is the first parameter but goes into the second query pair.
        /// </summary>
        public static string GetMappingTableUrl(string modelName, string callType, string domainId)
        {
           return string.Format("{0}MappingTable.ascx?{1}={2}&{3}={4}&{5}={6}", MappingTableUrl, RequestModuleCallType, callType, 
                RequestModelName, modelName, RequestDomain, domainId);
        }

        public const string CmdClearAll = "ClearAllMapping";

        public const string CmdInputFile = "InputFile";

        public const string CmdOutputFile = "OutputFile";

        public const string CmdRefreshGrid = "RefreshGrid";

        public const string CmdAddGrid = "AddGrid";

        public const string CmdDelGrid = "DelRows";

        public const string CmdSave = "SaveMapping";
    }
}
