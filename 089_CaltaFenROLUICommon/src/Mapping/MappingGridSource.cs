/*
 * Keeps a process-wide registry of grid data source classes, keyed by a type string, that
 * assemblies declare through MappingGridSourceDefine attributes. The extension framework hands
 * each attribute to Register or UnRegister. GetTableGridSource then looks up the string and builds
 * a new instance of the registered type through its parameterless constructor. MappingGridParam
 * separately bundles the task, period, data area, page and context values for one grid request.
 */
using CaltaFen.Framework.Asm;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using System;
using System.Collections.Generic;
using System.Reflection;
namespace CaltaFen.ROL.UI.Common.Mapping
{
    // 插件机制版本MappingGridSourceManager类
    public class MappingGridSourceManager : ExtensionPoint
    {
        /// <summary>
        /// Static, so every manager instance shares it. Register and UnRegister lock on it, and
        /// keys use the default case-sensitive string comparison.
        /// </summary>
        private static Dictionary<string, MappingGridSourceDefine> _gridSourceDefines
            = new Dictionary<string, MappingGridSourceDefine>();

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            MappingGridSourceDefine d = attribute as MappingGridSourceDefine;
            if (d != null)
            {
                lock (_gridSourceDefines)
                {
                    // The first define registered for a type string wins. A later one with the
                    // same string is skipped without an error.
                    if (!_gridSourceDefines.ContainsKey(d.GridSourceTypeStr))
                    {
                        _gridSourceDefines.Add(d.GridSourceTypeStr, d);
                    }
                }
            }
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            MappingGridSourceDefine d = attribute as MappingGridSourceDefine;
            if (d != null)
            {
                lock (_gridSourceDefines)
                {
                    // Removal goes by type string only, so unregistering any define with that
                    // string drops whichever define was registered under it.
                    if (_gridSourceDefines.ContainsKey(d.GridSourceTypeStr))
                    {
                        _gridSourceDefines.Remove(d.GridSourceTypeStr);
                    }
                }
            }
        }

        public static IMappingGridDataSource GetTableGridSource(string sourceTypeStr, object initValues)
        {
            MappingGridSourceDefine define = null;
            // An unknown type string returns null. Each hit builds a new instance, so two callers
            // never share one grid source object.
            if ( _gridSourceDefines.TryGetValue(sourceTypeStr, out define))
            {
                IMappingGridDataSource gridSource = define.CreateMappingTableGridSource();
                return gridSource;
            }
            return null;
        }
    }

    // 插件机制版本MappingGridSourceDefine类
    public class MappingGridSourceDefine : ExtensionAttribute
    {
        private string _gridSourceTypeStr;

        private Type _gridSourceImplType;

        public MappingGridSourceDefine(string gridSourceTypeStr, Type gridSourceImplType)
        {
            // Any type that does not implement IMappingGridDataSource is rejected when the
            // attribute is constructed, so the as-cast in CreateMappingTableGridSource does not
            // turn a registered type into null.
            if (!typeof(IMappingGridDataSource).IsAssignableFrom(gridSourceImplType))
            {
                throw new ApplicationException(gridSourceImplType.Name + "没有实现接口IMappingGridDataSource！");
            }

            this._gridSourceTypeStr = gridSourceTypeStr;
            this._gridSourceImplType = gridSourceImplType;
        }

        public string GridSourceTypeStr
        {
            get
            {
                return this._gridSourceTypeStr;
            }
        }

        public Type GridSourceImplType
        {
            get
            {
                return this._gridSourceImplType;
            }
        }

        public IMappingGridDataSource CreateMappingTableGridSource()
        {
            // Precondition: the registered type needs a public parameterless constructor.
            // GetConstructor returns null otherwise, and the Invoke call then throws
            // NullReferenceException.
            return this._gridSourceImplType.GetConstructor(new Type[] { }).Invoke(new object[] { }) as IMappingGridDataSource;
        }
    }

    public class MappingGridParam
    {
        public int TaskId
        {
            get;
            private set;
        }

        public string Period
        {
            get;
            private set;
        }

        public string DataAreaCode
        {
            get;
            private set;
        }

        public CaltaFen.Nep.IContext RolContext
        {
            get;
            private set;
        }

        public int CurrentPage
        {
            get;
            private set;
        }

        /// <summary>
        /// Note the argument order: currentPage comes before rolContext. Every value is fixed here
        /// because all setters are private.
        /// </summary>
        public MappingGridParam(int taskId, string period, string dataAreaCode, int currentPage, CaltaFen.Nep.IContext rolContext)
        {
            TaskId = taskId;
            Period = period;
            DataAreaCode = dataAreaCode;
            RolContext = rolContext;
            CurrentPage = currentPage;
        }
    }
}
