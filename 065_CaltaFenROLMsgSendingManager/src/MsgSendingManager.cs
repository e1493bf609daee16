/*
 * Keeps a registry of message senders as two lists that must stay index-aligned. SenderTypes
 * records each registered pair of sending type and sender class. The instance list holds, at the
 * same position, a MsgSendingService wrapping an object of that class created from the settings
 * engine's current assembly version, or null when that assembly is absent. Register and UnRegister
 * are driven by MsgSenderRegister attributes and update both lists. The public lookups find
 * positions in SenderTypes and read the instance at the same index. Several classes may register
 * for one sending type.
 */
using CaltaFen.Framework;
using CaltaFen.Framework.Asm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CaltaFen.ROL.MsgSendingManager
{
    /// <summary>
    /// 消息发送管理类
    /// </summary>
    public class MsgSendingManager : ExtensionPoint
    {
        /// <summary>
        /// Static, so registrations are shared by every manager object and by the static lookups.
        /// Access is guarded by locking on the list itself.
        /// </summary>
        private static readonly List<KeyValuePair<MsgSendingType, Type>> SenderTypes = new List<KeyValuePair<MsgSendingType, Type>>();

        /// <summary>
        /// This field stays null until InitInstance runs while the settings engine is available.
        /// </summary>
        private static List<KeyValuePair<MsgSendingType, IMsgSender>> _msgSenderInstances;

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            try
            {
                // InitInstance runs before the new pair is added. If it creates the list now, the
                // list covers only earlier registrations, and the new sender is appended below in
                // the same order as in SenderTypes.
                if (_msgSenderInstances == null)
                {
                    InitInstance();
                }
                MsgSenderRegister sendingModel = (MsgSenderRegister)attribute;
                KeyValuePair<MsgSendingType, System.Type> item = new KeyValuePair<MsgSendingType, Type>(sendingModel.MsgType, sendingModel.SenderType);
                lock (SenderTypes)
                {
                    // Equality compares both the sending type and the class. The same class under
                    // another type, or another class under the same type, is accepted; only an
                    // exact repeat throws, and the catch below rewraps it.
                    if (!SenderTypes.Contains(item))
                    {
                        SenderTypes.Add(item);
                    }
                    else
                    {
                        throw new Exception("此类型的消息发送器已经注册，不能重复注册");
                    }
                }
                IMsgSender instance = GetInstance(sendingModel.MsgType, sendingModel.SenderType);
                KeyValuePair<MsgSendingType, IMsgSender> item2 = new KeyValuePair<MsgSendingType, IMsgSender>(sendingModel.MsgType, instance);
                // If no instance could be created, a null entry keeps the two lists in step. Before
                // the instance list exists, InitInstance creates the instance later.
                if (_msgSenderInstances == null)
                {
                    return;
                }
                lock (_msgSenderInstances)
                {
                    if (instance != null && _msgSenderInstances.Contains(item2))
                    {
                        return;
                    }
                    _msgSenderInstances.Add(item2);
                }
            }
            catch (Exception ex)
            {
                // Every failure here, including a duplicate registration, surfaces as a plain
                // Exception. Its message carries the original message after the prefix, but the
                // original is not attached as the inner exception.
                throw new Exception("消息发送器注册错误 " + ex.Message);
            }

        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            MsgSenderRegister sendingModel = (MsgSenderRegister)attribute;
            int tempIndex;
            lock (SenderTypes)
            {
                // The pair's index in SenderTypes is also its index in the instance list, so the
                // same position is removed there as well. An unknown pair leaves both lists
                // unchanged.
                tempIndex = SenderTypes.IndexOf(new KeyValuePair<MsgSendingType, Type>(sendingModel.MsgType, sendingModel.SenderType));
                if (tempIndex >= 0)
                {
                    SenderTypes.RemoveAt(tempIndex);
                }
            }
            if (_msgSenderInstances == null)
            {
                return;
            }
            lock (_msgSenderInstances)
            {
                if (tempIndex >= 0 && tempIndex < _msgSenderInstances.Count)
                {
                    _msgSenderInstances.RemoveAt(tempIndex);
                }
            }
        }

        /// <summary>
        /// 获取所有的消息发送实例
        /// </summary>
        public static List<IMsgSender> GetAllMsgSenders()
        {
            // The instance list is created lazily on first use. If the settings engine is not
            // ready yet, the list stays null and is created on a later call.
            if (_msgSenderInstances == null)
            {
                InitInstance();
            }
            List<IMsgSender> returnValue = new List<IMsgSender>();
            if (_msgSenderInstances == null)
            {
                return returnValue;
            }
            foreach (KeyValuePair<MsgSendingType, IMsgSender> item in _msgSenderInstances)
            {
                // Null entries for senders whose assembly was not available are skipped.
                if (item.Value != null)
                {
                    returnValue.Add(item.Value);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 获取已实现接口的消息类型
        /// </summary>
        /// <returns>返回消息类型</returns>
        public static List<MsgSendingType> GetAllSenderMsgTypes()
        {
            // Returns the distinct sending types in order of first registration. It reads only
            // SenderTypes, so it does not trigger InitInstance and works before any instance
            // exists.
            List<MsgSendingType> returnValue = new List<MsgSendingType>();
            MsgSendingType sendingMsgType;
            foreach (KeyValuePair<MsgSendingType, Type> item in SenderTypes)
            {
                sendingMsgType = item.Key;
                if (!returnValue.Contains(sendingMsgType))
                {
                    returnValue.Add(sendingMsgType);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 获取消息发送对象的实例
        /// </summary>
        /// <param name="sendingType">消息发送型</param>
        /// <returns>MsgReciever的子类实现</returns>
        public static IMsgSender GetMsgSenderInstance(MsgSendingType sendingType)
        {
            if (_msgSenderInstances == null)
            {
                InitInstance();
            }
            // The first registration for the type wins. For example, with SenderTypes [(Sms, A),
            // (Email, B), (Sms, C)], Sms maps to index 0 and returns A's wrapper, which may be
            // null.
            int specialIndex = -1;
            for (int i = 0; i < SenderTypes.Count; i++)
            {
                if (SenderTypes[i].Key.Equals(sendingType))
                {
                    specialIndex = i;
                    break;
                }
            }
            if (specialIndex < 0 || _msgSenderInstances == null)
            {
                return null;
            }
            return _msgSenderInstances[specialIndex].Value;
        }

        /// <summary>
        /// 获取全部消息发送对象的实例
        /// </summary>
        /// <param name="sendingType">消息发送型</param>
        /// <returns>返回全部MsgReciever实现，此实现可为多个</returns>
        public static List<IMsgSender> GetMsgSenderInstances(MsgSendingType sendingType)
        {
            List<IMsgSender> returnValue = new List<IMsgSender>();
            if (_msgSenderInstances == null)
            {
                InitInstance();
            }
            // Collects the non-null wrappers at every index whose type matches. With the example
            // list above, Sms yields the wrappers for A and C.
            for (int i = 0; i < SenderTypes.Count; i++)
            {
                if (SenderTypes[i].Key.Equals(sendingType))
                {
                    if (_msgSenderInstances != null && _msgSenderInstances[i].Value != null)
                    {
                        returnValue.Add(_msgSenderInstances[i].Value);
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 获取发送实现的实例
        /// </summary>
        /// <param name="sendingType">消息发送类型</param>
        /// <param name="type">类型对象实例</param>
        /// <returns>发送实现的实例</returns>
        private static IMsgSender GetInstance(MsgSendingType sendingType, Type type)
        {
            // The simple assembly name is the text before the first comma of the full name, used
            // as the key into the settings engine. For example, "Sender.Sms, Version=...,
            // Culture=neutral" gives "Sender.Sms".
            string[] currentVersions = type.Assembly.FullName.Split(new char[] { ',' });
            string currentAssemblyName = currentVersions[0];
            string typeName = type.FullName;
            if (SettingsEngine.Current != null && SettingsEngine.Current[currentAssemblyName] != null)
            {
                // The object is created by full type name from the engine's current version of the
                // assembly, not from type.Assembly. The class must derive from MsgSender, or the
                // cast throws.
                return new MsgSendingService((MsgSender)SettingsEngine.Current[currentAssemblyName].CurrentVersionAssembly.CreateInstance(typeName), sendingType);
            }
            return null;
        }

        /// <summary>
        /// 初始化发送实现实例
        /// </summary>
        private static void InitInstance()
        {
            // The list is only created once the settings engine is available, so later calls run
            // InitInstance again until then.
            if (SettingsEngine.Current == null)
            {
                return;
            }
            // A new list is built with one entry per registered pair, in SenderTypes order.
            _msgSenderInstances = new List<KeyValuePair<MsgSendingType, IMsgSender>>();
            foreach (KeyValuePair<MsgSendingType, Type> item in SenderTypes)
            {
                Type type = item.Value;
                string[] currentVersions = type.Assembly.FullName.Split(new char[]
                {
                    ','
                });
                string currentAssemblyName = currentVersions[0];
                string typeName = type.FullName;
                if (SettingsEngine.Current[currentAssemblyName] != null)
                {
                    lock (_msgSenderInstances)
                    {
                        IMsgSender sendingService = new MsgSendingService((MsgSender)SettingsEngine.Current[currentAssemblyName].CurrentVersionAssembly.CreateInstance(typeName), item.Key);
                        KeyValuePair<MsgSendingType, IMsgSender> valuePair = new KeyValuePair<MsgSendingType, IMsgSender>(item.Key, sendingService);
                        if (!_msgSenderInstances.Contains(valuePair))
                        {
                            _msgSenderInstances.Add(valuePair);
                        }
                    }
                }
                else
                {
                    lock (_msgSenderInstances)
                    {
                        // A null placeholder is still added for a missing assembly, so later
                        // positions keep matching SenderTypes.
                        _msgSenderInstances.Add(new KeyValuePair<MsgSendingType, IMsgSender>(item.Key, null));
                    }
                }
            }
        }
    }
}
