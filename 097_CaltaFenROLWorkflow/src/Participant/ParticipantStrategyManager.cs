/*
 * Keeps participant strategies registered as extensions in two static maps: strategy ID to
 * registered Type, and strategy ID to a created instance. Instances are not built from the Type
 * directly. Instead the code asks SettingsEngine.Current for the assembly with the same simple
 * name and creates the type by its full name from that entry's CurrentVersionAssembly.
 * InitInstance fills the instance map lazily on the first lookup or registration, and Register
 * then adds each newly registered strategy to both maps.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Framework.Asm;
using CaltaFen.Framework.Facade;
using CaltaFen.Framework.Tools;
using CaltaFen.Framework.Logging;
using CaltaFen.ROL.Workflow.Facade;
namespace CaltaFen.ROL.Workflow.Participant
{
    /// <summary>
    /// 参与者策略扩展管理器
    /// </summary>
    public class ParticipantStrategyManager : ExtensionPoint
    {
        /// <summary>
        /// Stays null until the first lookup or registration runs InitInstance.
        /// </summary>
        private static Dictionary<int, IParticipantStrategy> _participantStrategyInstances = null;

        /// <summary>
        /// Registered strategy types by ID; Register allows each ID only once.
        /// </summary>
        private static readonly Dictionary<int, Type> ParticipantStrategyTypes = new Dictionary<int, Type>(30);

        /// <summary>
        /// Uses the dictionary indexer, so an ID that was never registered, or whose instance could
        /// not be created, throws KeyNotFoundException instead of returning null.
        /// </summary>
        public static IParticipantStrategy GetParticipantStrategyInstance(int participantStrategyId)
        {
            if (_participantStrategyInstances == null)
            {
                InitInstance();
            }
            return _participantStrategyInstances[participantStrategyId];
        }

        public static List<IParticipantStrategy> GetAllParticipantStrategy()
        {
            if (_participantStrategyInstances == null)
            {
                InitInstance();
            }
            List<IParticipantStrategy> strategyInstances = new List<IParticipantStrategy>();
            foreach (KeyValuePair<int, IParticipantStrategy> keyValuePair in _participantStrategyInstances)
            {
                strategyInstances.Add(keyValuePair.Value);
            }
            return strategyInstances;
        }

        private static void InitInstance()
        {
            // The map becomes non-null before the settings check. When SettingsEngine.Current is
            // null it therefore stays empty, and InitInstance is not run again later.
            _participantStrategyInstances = new Dictionary<int, IParticipantStrategy>(30);
            if (SettingsEngine.Current == null)
                return;

            foreach (KeyValuePair<int, Type> pt in ParticipantStrategyTypes)
            {
                var type = pt.Value;
                if (type.Assembly.FullName != null)
                {

                    string assmFullName = type.Assembly.FullName.Split(',')[0];
                    string typeFullName = type.FullName;
                    if (SettingsEngine.Current[assmFullName] != null)
                    {
                        var participantStrategy =
                            (IParticipantStrategy)SettingsEngine.Current[assmFullName].CurrentVersionAssembly.
                                CreateInstance(typeFullName);
                        if (participantStrategy != null)
                        {
                            lock (_participantStrategyInstances)
                            {
                                // IDs that already hold an instance keep it.
                                if (!_participantStrategyInstances.ContainsKey(pt.Key))
                                {
                                    _participantStrategyInstances.Add(pt.Key, participantStrategy);
                                }
                            }
                        }
                    }
                }
            }
        }

        private static IParticipantStrategy GetInstance(Type type)
        {
            if (type.Assembly.FullName != null)
            {

                string assmFullName = type.Assembly.FullName.Split(',')[0];
                string typeFullName = type.FullName;
                if (SettingsEngine.Current != null)
                {
                    if (SettingsEngine.Current[assmFullName] != null)
                    {
                        return (IParticipantStrategy)SettingsEngine.Current[assmFullName].CurrentVersionAssembly.
                                                         CreateInstance(typeFullName);
                    }
                }
            }
            // Null when there are no settings or no entry for the assembly; Register then leaves
            // the ID with a type but no instance.
            return null;
        }

        /// <summary> 
        /// 注册
        /// </summary>
        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            // Any failure, including a duplicate ID or an attribute that is not a
            // ParticipantStrategyRegistor, is rethrown as a plain Exception. That exception
            // carries only the prefixed message, not the original exception.
            try
            {
                if (_participantStrategyInstances == null)
                {
                    InitInstance();
                }
                var parStgyRegistor = (ParticipantStrategyRegistor)attribute;
                lock (ParticipantStrategyTypes)
                {
                    if (!ParticipantStrategyTypes.ContainsKey(parStgyRegistor.ID))
                    {
                        ParticipantStrategyTypes.Add(parStgyRegistor.ID, parStgyRegistor.Type);
                    }
                    else
                    {
                        //如果不是第一次注册,则抛出异常
                        throw new Exception("此类型的参与者策略已经注册，不能重复注册");
                    }
                }
                //创建实例
                var participantStrategy = GetInstance(parStgyRegistor.Type);
                if (participantStrategy != null)
                {
                    lock (_participantStrategyInstances)
                    {
                        if (!_participantStrategyInstances.ContainsKey(parStgyRegistor.ID))
                        {
                            _participantStrategyInstances.Add(parStgyRegistor.ID, participantStrategy);
                        }
                    }
                }


            }
            catch (Exception e)
            {
                throw new Exception("参与者策略注册错误 " + e.Message);
            }
        }

        /// <summary> 
        /// 取消注册
        /// </summary>
        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            // Removes the ID from both maps; removing an unknown ID does nothing.
            var parStgyRegistor = (ParticipantStrategyRegistor)attribute;
            lock (ParticipantStrategyTypes)
            {
                ParticipantStrategyTypes.Remove(parStgyRegistor.ID);
            }
            lock (_participantStrategyInstances)
            {
                _participantStrategyInstances.Remove(parStgyRegistor.ID);
            }
        }

    }
}
