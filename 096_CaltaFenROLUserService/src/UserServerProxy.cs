/*
 * Creates the user and password managers from type names through reflection, so no compile-time
 * reference to their classes is needed. FindType throws InvalidOperationException when a name does
 * not resolve.
 */
using System;
using System.Reflection;

namespace CaltaFen.ROL.UserService
{
    /// <summary>
    /// 用户服务的入口：给出用户管理器与密码管理器。
    /// 实现在权限模块（CaltaFen.ROL.Authority）中，用户服务不依赖它，因此按类型名创建。
    /// </summary>
    public static class UserServerProxy
    {
        private const string UserManagerTypeName = "CaltaFen.ROL.Authority.ActorManage.MyUserManager";

        private const string PasswordManagerTypeName = "CaltaFen.ROL.Authority.PasswordManage";

        /// <summary>
        /// 用户各时间字段的最小值（未设置时的值）
        /// </summary>
        public static readonly DateTime ROMinDateTime = new DateTime(1900, 1, 1, 0, 0, 0);

        /// <summary>
        /// 新建一个用户管理器
        /// </summary>
        public static IUserManager CreateRoUserManager()
        {
            // Each call returns a new instance, made through the type's public parameterless
            // constructor.
            return (IUserManager)Activator.CreateInstance(FindType(UserManagerTypeName));
        }

        /// <summary>
        /// 密码管理器（全局唯一的实例）
        /// </summary>
        public static IPasswordManager CreatePasswordManage()
        {
            // Reads the type's public static Instance property, passing a null target because the
            // property is static.
            PropertyInfo instance = FindType(PasswordManagerTypeName).GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
            return (IPasswordManager)instance.GetValue(null, null);
        }

        private static Type FindType(string typeName)
        {
            // Assembly.GetType searches only the assembly holding UserServerProxy, and returns
            // null when the name has no match there.
            Type type = typeof(UserServerProxy).Assembly.GetType(typeName);
            if (type == null)
            {
                throw new InvalidOperationException(string.Format("找不到用户服务的实现类型{0}。", typeName));
            }
            return type;
        }
    }
}
