/*
 * Runtime counterpart of the toolbar configuration DAO: it takes lists of names and buttons rather
 * than single values, and a context rather than a user key when saving. Upldate comes with and
 * without a task id, and Hide takes the same arguments as the shorter Upldate.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.Library.Data;

namespace CaltaFen.ROL.Definitions
{
    public interface IToolBarConfigRuntimeController
    {
        IDictionary<string, IDictionary<string, IList<ToolBarConfig>>> GetAllConfigs();
        void UpdateNewConfig(string value);
        bool Insert(string module, List<string> name);
        bool Upldate(ModuleConfigration module, List<ToolBarButton> buttons, IContext context);
        bool Upldate(ModuleConfigration module, List<ToolBarButton> buttons, int taskId, IContext context);
        bool Hide(ModuleConfigration module, List<ToolBarButton> buttons, IContext context);
        bool Delete(string tabRef, string moduleRef);
        Dictionary<string, ToolBarButton> QueryButtonConfigs(ModuleConfigration module, int taskId, int userKey);
        bool Delete(ModuleConfigration module, int taskId, int userKey);
    }
}
