/*
 * Registers the data input module's plugins with the module-plugin base class under the module
 * name "DataInput", each keyed by name in a Hashtable, and defines parameter-name constants.
 */
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.ModuleButton;
using CaltaFen.ROL.Definitions;
using System.Collections;

namespace CaltaFen.ROL.UI.DataInput
{
    public class DataInputPlugins : ModulePlugin
    {
        #region FMReport用于传递的参数的定义
        public const string ParamName_TaskId = "TaskId";
        public const string ParamName_Period = "Period";
        public const string ParamName_DataAreaCode = "DataLinks";
        public const string ParamName_AllowChangeTask = "AllowChangeTask";
        #endregion

        /// <summary>
        /// All eight plugin objects are created anew for each DataInputPlugins instance and handed
        /// to the base constructor.
        /// </summary>
        public DataInputPlugins() : base("DataInput", new Hashtable
        {
            { "Upload",new UploadPlugin() },
            { "DataInputPlugin", new DataInputPlugin() },
            { "FmlPlugin", new FmlPlugin() },
            { "OtherPlugin", new OtherPlugin() },
            { "AttachPlugin", new AttachPlugin() },
            {"EfdcPlugin",new EfdcPlugin()},
            {"ShowGatherPlugin", new ShowGatherPlugin()},
            {"PrintPlugin",new PrintPlugin()}
        })
        {
        }
    }

}
