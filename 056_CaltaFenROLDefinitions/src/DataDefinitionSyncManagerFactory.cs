/*
 * Lazily creates and caches one shared IDataDefinitionSyncManager by loading an assembly file from
 * the bin folder under the application base directory and creating a named type through
 * reflection. The check, lock and second check let concurrent first callers create only one
 * instance, and every later call returns the cached object.
 */
using System;
using System.Reflection;
/**
 * 名称：基础数据管理工厂
 * 描述：使用反射机制调用具体数据库实现
 */

namespace CaltaFen.ROL.Definitions
{
    public class DataDefinitionSyncManagerFactory
    {
        static readonly Object InitLock = new object();
        private static IDataDefinitionSyncManager DefaultInstance = null;

        public static IDataDefinitionSyncManager NewInstance()
        {
            if (DefaultInstance == null)
            {
                lock (InitLock)
                {
                    if (DefaultInstance == null)
                    {
                        DefaultInstance = (IDataDefinitionSyncManager)CreateObjectByConfig(System.AppDomain.CurrentDomain.BaseDirectory + "bin/CaltaFen.ROL.DefinitionImpl.dll", "CaltaFen.ROL.Definitions.DefinitionSyncDAO");
                    }
                }
            }
            return DefaultInstance;
        }

        public static object CreateObjectByConfig(string dllName, string className)
        {
            Assembly dll = Assembly.LoadFrom(dllName);
            // If the assembly lacks this type, GetType returns null and Activator.CreateInstance
            // then throws ArgumentNullException.
            Type type = dll.GetType(className);
            object instance = Activator.CreateInstance(type);
            return instance;
        }
    }
}
