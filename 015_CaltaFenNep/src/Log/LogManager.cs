/*
 * Base class for typed log managers, one per entry type, created lazily by reflection. The entry
 * type names its manager with UsingLogManagerAttribute. CreateInstance loads the named assembly
 * and finds the type. It checks that the type is non-public, derives from this class for the same
 * entry type, is concrete and has a non-public parameterless constructor. Any failed step throws
 * LogManagerNotCreatedException. Entries reach the typed Log through ILogManager, which casts
 * them.
 */
using System;
using System.Reflection;
using System.Threading;

namespace CaltaFen.Nep.Log
{
    /// <summary>
    /// 日志管理器的基类
    /// </summary>
    public abstract class LogManager<TLogInfo> : ILogManager where TLogInfo : LogInfo
    {
        #region Constructors

        protected LogManager()
        {
        }
        #endregion

        #region Methods

        #region singleton

        /// <summary>
        /// Static fields are per closed generic type, so each TLogInfo gets its own manager.
        /// </summary>
        private static LogManager<TLogInfo> _instance;

        internal static LogManager<TLogInfo> Instance()
        {
            // Several threads may each build an instance; the exchange stores only the first, and
            // every caller returns that stored one.
            if (_instance == null)
            {
                Interlocked.CompareExchange(ref _instance, CreateInstance(), null);
            }

            return _instance;
        }

        private static LogManager<TLogInfo> CreateInstance()
        {
            Type logInfoType = typeof(TLogInfo);

            // The false argument stops the search at TLogInfo itself, so an attribute declared
            // only on a base class is not found here.
            object[] usingLogManagerAttributes = logInfoType.GetCustomAttributes(typeof(UsingLogManagerAttribute), false);

            if (usingLogManagerAttributes.Length == 0)
            {
                throw new LogManagerNotCreatedException(
                    string.Format("日志类型[{0}]没有声明其管理器。", logInfoType));
            }

            // AllowMultiple is false, so at most one attribute is present.
            UsingLogManagerAttribute usingLogManagerAttribute = (UsingLogManagerAttribute)usingLogManagerAttributes[0];

            Assembly logManagerAssembly;
            try
            {
                // Load failures are wrapped into the single exception type, with the cause kept as
                // the inner exception.
                logManagerAssembly = AppUtils.LoadFrom(usingLogManagerAttribute.LogManagerAssemblyName);
            }
            catch (Exception e)
            {
                throw new LogManagerNotCreatedException(
                    "未能创建日志管理器的实例，原因：" + e.Message, e);
            }

            Type logManagerType = logManagerAssembly.GetType(usingLogManagerAttribute.LogManagerTypeFullName);
            if (logManagerType == null)
            {
                throw new LogManagerNotCreatedException(
                    string.Format(
                        "在指定的程序集[{0}]中未找到指定的日志管理器[{1}]。",
                        usingLogManagerAttribute.LogManagerAssemblyName,
                        usingLogManagerAttribute.LogManagerTypeFullName));
            }

            // A public manager type is refused even if it is otherwise valid.
            if (logManagerType.IsPublic)
            {
                throw new LogManagerNotCreatedException(
                    string.Format(
                        "指定的程序集[{0}]中的日志管理器[{1}]声明成了公有的（public）。",
                        usingLogManagerAttribute.LogManagerAssemblyName,
                        usingLogManagerAttribute.LogManagerTypeFullName));
            }

            // Checked against this closed type, so a manager written for a different entry type is
            // rejected.
            if (!typeof(LogManager<TLogInfo>).IsAssignableFrom(logManagerType))
            {
                throw new LogManagerNotCreatedException(
                    string.Format(
                        "指定的程序集[{0}]中的日志管理器[{1}]不是[{2}]的扩展类型。",
                        usingLogManagerAttribute.LogManagerAssemblyName,
                        usingLogManagerAttribute.LogManagerTypeFullName,
                        typeof(LogManager<TLogInfo>)));
            }

            if (logManagerType.IsAbstract)
            {
                throw new LogManagerNotCreatedException(
                    string.Format(
                        "指定的程序集[{0}]中的日志管理器[{1}]是抽象类型，无法创建实例。",
                        usingLogManagerAttribute.LogManagerAssemblyName,
                        usingLogManagerAttribute.LogManagerTypeFullName));
            }

            // These flags find only non-public instance constructors with no parameters; a public
            // parameterless constructor does not count.
            ConstructorInfo defaultConstructor =
                logManagerType.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);

            if (defaultConstructor == null)
            {
                throw new LogManagerNotCreatedException(
                    string.Format(
                        "在指定的程序集[{0}]中的日志管理器[{1}]中未找到非公有的无参构造函数。",
                        usingLogManagerAttribute.LogManagerAssemblyName,
                        usingLogManagerAttribute.LogManagerTypeFullName));
            }

            return (LogManager<TLogInfo>)defaultConstructor.Invoke(null);
        }
        #endregion

        protected internal abstract void Log(DA.IDao dao, TLogInfo logInfo);

        /// <summary>
        /// Bridges the untyped interface; the cast throws InvalidCastException if an entry of
        /// another type is routed here.
        /// </summary>
        void ILogManager.Log(DA.IDao dao, LogInfo logInfo)
        {
            this.Log(dao, (TLogInfo)logInfo);
        }
        #endregion
    }
}
