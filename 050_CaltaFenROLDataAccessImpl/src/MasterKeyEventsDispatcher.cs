/*
 * Keeps one process-wide list of master-key change listeners and calls each of them when a
 * dimension value changes. Listeners arrive through the nested extension point, which checks the
 * attribute type, rejects a missing listener, and appends it to the single shared instance;
 * unregistering always throws. RaiseMasterKeyChangedEvent packs the change details into one
 * event-args object and passes it, with the context, to each listener in registration order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;

namespace CaltaFen.ROL.DataAccess.Impl
{
    /// <summary>
    /// 维度变化事件<see cref="IMasterKeyChangedListener"/>的监听器集合。
    /// </summary>
    internal sealed class MasterKeyEventsDispatcher
    {
        internal static MasterKeyEventsDispatcher Instance
        {
            get
            {
                return TheOnly;
            }
        }

        private static readonly MasterKeyEventsDispatcher TheOnly = new MasterKeyEventsDispatcher();

        /// <summary>
        /// Filled only by the extension point's Register; nothing in this class removes entries.
        /// </summary>
        private readonly List<IMasterKeyChangedListener> _listeners = new List<IMasterKeyChangedListener>();

        private MasterKeyEventsDispatcher()
        {
        }

        internal void RaiseMasterKeyChangedEvent(IContext context, string dataAreaCode, bool isDesignTimeData,
            TaskDefine taskDefine, INameValueProvider restrictingMasterKeys, TableDefine tableDefine, String dimensionName, Object oldValue, Object newValue)
        {
            // A single event-args instance is shared by all listeners for this change.
            var eventArgs = new MasterKeyChangedEventArgs(dataAreaCode, isDesignTimeData, taskDefine, restrictingMasterKeys, tableDefine, dimensionName, oldValue, newValue);

            // 依次调用监听器
            foreach (IMasterKeyChangedListener listener in _listeners)
            {
                listener.OnMasterKeyChanged(context, eventArgs);
            }
        }

        /// <summary>
        /// 维度数据变化监听器的扩展点。
        /// </summary>
        internal class MasterKeyChangedListenerExtensionPoint : ExtensionPoint
        {
            public override void Register(Assembly assembly, ExtensionAttribute attribute)
            {
                // Only MasterKeyChangedListenerExtensionAttribute is accepted; any other attribute
                // type raises ArgumentException naming it.
                var realAttribute = attribute as MasterKeyChangedListenerExtensionAttribute;
                if (realAttribute == null)
                {
                    throw new ArgumentException(String.Format("指定的扩展属性[{0}]不是期望的类型。", attribute), "attribute");
                }

                IMasterKeyChangedListener listener = realAttribute.MasterKeyChangedListener;
                if (listener == null)
                {
                    throw new ApplicationException("程序实现错误。");
                }
                // Duplicates are not checked, so a listener registered twice is called twice per
                // event.
                TheOnly._listeners.Add(listener);
            }

            public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
            {
                throw new NotSupportedException();
            }
        }
    }
}
