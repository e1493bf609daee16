/*
 * Keeps a process-wide registry of access services keyed by their Name. The extension framework
 * calls Register with an AccessServiceRegistor attribute. The named type is created through its
 * parameterless constructor and stored, and the static getters then look services up by name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    public sealed class AccessManager : ExtensionPoint
    {
        private static readonly Dictionary<string, AccessService> _serviceInstances = new Dictionary<string, AccessService>();

        public static AccessService GetWorkingAccessService(string name)
        {
            AccessService accessService;
            _serviceInstances.TryGetValue(name, out accessService);

            // Returns null both for an unknown name and for a registered service whose IsWorking
            // is false.
            if (accessService == null || !(accessService.IsWorking))
                return null;

            return accessService;
        }

        public static AccessService GetAccessService(string name)
        {
            // Unlike GetWorkingAccessService, an unknown name throws KeyNotFoundException from the
            // dictionary indexer.
            return _serviceInstances[name];
        }

        public static IEnumerable<AccessService> AllService
        {
            get
            {
                // Returns the registry's live values collection, not a copy.
                return _serviceInstances.Values;
            }
        }

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            Type type = ((AccessServiceRegistor)attribute).ServiceType;

            Type[] types = new Type[0];
            Object[] inits = new Object[0];
            // Non-public constructors are found too, so a service type may keep its parameterless
            // constructor private.
            ConstructorInfo constructorInfo = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
            if (constructorInfo == null)
                throw new ArgumentException("数据接入服务注册错误：类型（" + type + "）没有无参的构造函数");

            Object value = constructorInfo.Invoke(inits);
            AccessService accessService = value as AccessService;

            if (accessService == null)
                throw new ArgumentException("数据接入服务注册错误：类型（" + type + "）不是AccessService的实现类");

            // Names must be unique; a second service with the same Name throws, and the first one
            // stays registered.
            if (_serviceInstances.ContainsKey(accessService.Name))
                throw new AccessException(accessService, "已经注册了相同名称的接入服务。");

            _serviceInstances.Add(accessService.Name, accessService);
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            // Registration is one-way, so a registered service stays in the registry.
            throw new NotSupportedException("不支持移除已经注册的数据接入服务。");
        }
    }
}
