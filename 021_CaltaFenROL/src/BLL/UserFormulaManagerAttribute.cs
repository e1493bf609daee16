/*
 * Extension attribute pairing an application name with a user formula manager type, plus the
 * application name constants used as registry keys.
 */
using System;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.BLL
{
    public class UserFormulaManageConsts
    {
        public const string DefaultAppName = "Default";

        /// <summary>
        /// 用例-1，录入数据过滤使用
        /// </summary>
        public const string DataInputFilterAppName = "DataInputFilter";
    }
    public class UserFormulaManagerAttribute : ExtensionAttribute
    {
        /// <summary>
        /// Key under which UserFormulaManagerFactory stores the type. Registering the same name
        /// again replaces the earlier type.
        /// </summary>
        public string AppName { get; set; }

        public Type UserFormulaManagerType { get; set; }

        public UserFormulaManagerAttribute(string appName, Type userFormulaMangerType)
        {
            AppName = appName;
            UserFormulaManagerType = userFormulaMangerType;
        }
    }
}
