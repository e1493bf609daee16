using System.Data.SqlClient;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 模块配置
    /// </summary>
    public class ModuleConfigration
    {
        /// <summary>
        /// 页签关联
        /// </summary>
        public string TabRef { get; set; }
        /// <summary>
        /// 模块关联
        /// </summary>
        public string ModuleRef { get; set; }
        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModuleName { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tabRef">页签关联</param>
        /// <param name="moduleRef">模块关联</param>
        /// <param name="moduleName">模块名称</param>
        public ModuleConfigration(string tabRef, string moduleRef, string moduleName)
        {
            // Stores the three values as given; null is allowed.
            this.TabRef = tabRef;
            this.ModuleRef = moduleRef;
            this.ModuleName = moduleName;
        }
    }
}
