/*
 * Keeps a process-wide registry from application name to user formula manager type. The registry
 * is filled and emptied as extension attributes are registered and unregistered, and managers are
 * created from it by name.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Framework.Asm;
using System.Reflection;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.BLL
{
    public class UserFormulaManagerFactory : ExtensionPoint
    {

        /// <summary>
        /// Static, so it is shared by every factory instance. Register overwrites the type for a
        /// repeated AppName, and UnRegister ignores names that are not present.
        /// </summary>
        public static Dictionary<String, Type> _UserFormulaManagers = new Dictionary<string, Type>();

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            UserFormulaManagerAttribute ufma = (UserFormulaManagerAttribute) attribute;

            _UserFormulaManagers[ufma.AppName] = ufma.UserFormulaManagerType;

        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            UserFormulaManagerAttribute ufma = (UserFormulaManagerAttribute)attribute;
            if (_UserFormulaManagers.ContainsKey(ufma.AppName))
            {
                _UserFormulaManagers.Remove(ufma.AppName);
            }
        }

        /// <summary>
        /// 由于script中存在类之间互相依赖问题，因此指定appName进行创建
        /// 描述中存在类似A创建B，B创建A问题，无法通过domain或cacheagent的成员变量进行创建。
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        public static IUserFormulaManager CreateInstance(string appName, ModelDomain domain)
        {
            // An unregistered name throws KeyNotFoundException. The type needs a public
            // parameterless constructor, and Domain is set only after construction, so the
            // constructor cannot use it.
            Type type = _UserFormulaManagers[appName];

            System.Reflection.ConstructorInfo info = type.GetConstructor(new Type[] { });


            IUserFormulaManager manager = (IUserFormulaManager)info.Invoke(new object[] { });

            manager.Domain = domain;

            return manager;
        }
    }
}
