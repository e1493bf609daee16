/*
 * Reads and writes toolbar button configurations: GetAllConfigs nests lists under two string keys,
 * and button configs are also saved, queried and deleted per module, task and user key. The
 * parameterless Insert, Update and Delete take no data at all.
 */
using System;
using System.Collections.Generic;
namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 设定过滤的方式
    /// </summary>
    public interface IToolBarConfigDAO {
        bool Insert();
        bool Update();
        bool Delete();
        IDictionary<string, IDictionary<string, IList<ToolBarConfig>>> GetAllConfigs();
        bool HaveNewConfig();
        void UpdateNewConfig(string value);
        bool Insert(string module, string name, bool isCheckCount);
        int QueryButtonCountWithModule(String module);
        bool Upldate(ModuleConfigration module, ToolBarButton buttons, Int32 userKey);
        bool Delete(string tabRef, string moduleRef);
        Dictionary<string, ToolBarButton> QueryButtonConfigs(ModuleConfigration module, int taskId, int userKey);
        bool Delete(ModuleConfigration module, int taskId, int userKey);
    }
}
