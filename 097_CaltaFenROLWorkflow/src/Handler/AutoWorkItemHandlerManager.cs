/*
 * Turns handler types named in extension attributes into live IAutoWorkItemHandler objects and
 * keeps them in one static map from handler name to handler. AutoWorkItemHandlerExtension builds
 * its handler as soon as the attribute itself is constructed. AutoWorkItemHandlerManager.Register
 * then files that handler under its Name, and UnRegister drops it by the same name. The static
 * lookups see only handlers registered so far, so a name returns nothing until its extension has
 * gone through Register.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Framework.Facade;
using CaltaFen.ROL.Workflow.Facade;
using CaltaFen.Framework.Tools;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Workflow.Handler
{
    public sealed class AutoWorkItemHandlerExtension : ExtensionAttribute
    {
        private readonly IAutoWorkItemHandler _handler;

        /// <summary>
        /// Rejects null and any type that does not implement IAutoWorkItemHandler. It then looks up
        /// a parameterless constructor, public or not, and invokes it once, so each attribute
        /// object holds its own handler instance.
        /// </summary>
        public AutoWorkItemHandlerExtension(Type handlerType)
        {
            if (handlerType == null)
                throw new ArgumentNullException("handlerType");
            if (!typeof(IAutoWorkItemHandler).IsAssignableFrom(handlerType))
                throw new ArgumentException("无法识别的自动工作项处理器类型：" + handlerType);
            ConstructorInfo tc = handlerType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                                                            null, _EmptyArgTypes, null);
            if (tc == null)
                throw new Exception("类型（" + handlerType + ")没有无参的构造函数");
            _handler = (IAutoWorkItemHandler)tc.Invoke(_EmptyArgs);
        }

        private static readonly Type[] _EmptyArgTypes = new Type[0];
        private static readonly object[] _EmptyArgs = new object[0];
        public IAutoWorkItemHandler Handler
        {
            get { return _handler; }
        }

        public string HandlerName
        {
            get { return _handler.Name; }
        }

        public string HandlerTitle
        {
            get { return _handler.Title; }
        }
    }

    public sealed class AutoWorkItemHandlerManager : ExtensionPoint
    {
        private volatile AutoWorkItemHandlerManager _instance = null;
        private static readonly Dictionary<string, IAutoWorkItemHandler> _name2Handler
            = new Dictionary<string, IAutoWorkItemHandler>();

        public AutoWorkItemHandlerManager()
        {
            if (_instance == null)
                _instance = this;
            else
                throw new Exception("不支持构造对象");
        }

        /// <summary>
        /// Returns a new list copied from the map, so callers can change it without touching the
        /// registry; an empty registry gives an empty list.
        /// </summary>
        public static IList<IAutoWorkItemHandler> GetAllAutoWorkItemHandlers()
        {
            List<IAutoWorkItemHandler> handlers = new List<IAutoWorkItemHandler>(_name2Handler.Count);
            handlers.AddRange(_name2Handler.Values);
            return handlers;
        }

        /// <summary>
        /// Gives null for a name that has not been registered.
        /// </summary>
        public static IAutoWorkItemHandler GetAutoWorkItemHandlerByName(string handlerName)
        {
            IAutoWorkItemHandler handler;
            if (!_name2Handler.TryGetValue(handlerName, out handler))
                handler = null;
            return handler;
        }

        /// <summary>
        /// A handler whose Name is already present replaces the earlier one, so the last
        /// registration for a name wins.
        /// </summary>
        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            AutoWorkItemHandlerExtension awihAttribute = attribute as AutoWorkItemHandlerExtension;
            if (awihAttribute == null)
                throw new ArgumentException("无法识别的自动工作项处理器扩展：" + attribute);
            IAutoWorkItemHandler handler = awihAttribute.Handler;
            if (_name2Handler.ContainsKey(handler.Name))
                _name2Handler[handler.Name] = handler;
            else
                _name2Handler.Add(handler.Name, handler);
        }

        /// <summary>
        /// Removal goes by name only, so it drops whichever handler currently holds that name, even
        /// one filed by a different attribute.
        /// </summary>
        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            AutoWorkItemHandlerExtension awihAttribute = attribute as AutoWorkItemHandlerExtension;
            if (awihAttribute == null)
                throw new ArgumentException("无法识别的自动工作项处理器扩展：" + attribute);
            _name2Handler.Remove(awihAttribute.HandlerName);
        }
    }
}
