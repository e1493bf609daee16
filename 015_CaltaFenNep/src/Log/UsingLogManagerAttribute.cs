/*
 * Marks a log entry class with the assembly name and full type name of its manager. LogManager
 * reads it from the entry type to load and build that manager by reflection. Only one is allowed
 * per class, and the two values are kept as given without checks.
 */
using System;

namespace CaltaFen.Nep.Log
{
    /// <summary>
    /// 某个实体类使用的日志管理类
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class UsingLogManagerAttribute : Attribute
    {
        #region Constructors

        public UsingLogManagerAttribute(string logManagerAssemblyName, string logManagerTypeFullName)
        {
            this._logManagerAssemblyName = logManagerAssemblyName;
            this._logManagerTypeFullName = logManagerTypeFullName;
        }
        #endregion

        #region Fields

        private readonly string _logManagerAssemblyName;

        private readonly string _logManagerTypeFullName;
        #endregion

        #region Properties
        public string LogManagerAssemblyName
        {
            get { return _logManagerAssemblyName; }
        }

        public string LogManagerTypeFullName
        {
            get { return _logManagerTypeFullName; }
        }
        #endregion
    }
}
