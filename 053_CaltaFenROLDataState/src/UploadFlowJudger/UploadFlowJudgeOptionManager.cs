/*
 * Collects upload-flow judgers declared through assembly attributes and asks them in priority
 * order. Each UploadFlowJudgeOptionRegistor attribute creates its judger in its own constructor
 * through the type's parameterless constructor. Register then stores that judger in a static list
 * keyed by level. GetUploadFlowType walks the list from the highest level down and returns the
 * first answer other than Unknow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using CaltaFen.Framework.Asm;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.DataState.UploadFlowJudger
{
    /// <summary>
    /// 数据上报方式判断项注册器
    /// </summary>
    public class UploadFlowJudgeOptionRegistor:ExtensionAttribute
    {
        /// <summary>
        /// 构造函数：注册判断项
        /// </summary>
        /// <param name="uploadFlowJudgerLevel">决定系统判断优先级的级别</param>
        /// <param name="uploadFlowJudgerType">数据上报方式判断项类型</param>
        public UploadFlowJudgeOptionRegistor(UploadFlowJudgerLevel uploadFlowJudgerLevel, System.Type uploadFlowJudgerType)
        {
            if (uploadFlowJudgerType == null)
            {
                throw new ArgumentNullException("uploadFlowJudgerType");
            }
            // Accepts a parameterless constructor whether public or not, so a judger may keep its
            // constructor private; a type without one fails registration.
            ConstructorInfo typeConstruct = uploadFlowJudgerType.GetConstructor(System.Reflection.BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,null, DefaultConstructorParametersType,null);
            if (typeConstruct == null)
            {
                throw new ArgumentException("数据"+StaticName.Upload+"方式判断项注册错误：类型（" + uploadFlowJudgerType + "）没有无参的构造函数");
            }

            // The as-cast gives null for a type that does not implement the interface, and that
            // case is reported; the object is still constructed before the check.
            IUploadFlowJudgeOption judgerStance = typeConstruct.Invoke(EmptyConstructorParametersList) as IUploadFlowJudgeOption;
            if (judgerStance == null)
            {
                throw new ArgumentException("数据" + StaticName.Upload + "方式判断项注册错误：类型（" + uploadFlowJudgerType + "）不是IUploadFlowJudgeOption接口的实现类");
            }
            UploadFlowJudgerLevel = uploadFlowJudgerLevel;
            UploadFlowJudgeOption = judgerStance;
        }

        /// <summary>
        /// 判断器的优先级
        /// </summary>
        internal UploadFlowJudgerLevel UploadFlowJudgerLevel
        {
            get;
            private set;
        }

        /// <summary>
        /// 判断器
        /// </summary>
        internal IUploadFlowJudgeOption UploadFlowJudgeOption
        {
            get;
            private set;
        }

        private readonly static System.Type[] DefaultConstructorParametersType = new System.Type[]{};

        private readonly static object[] EmptyConstructorParametersList = new object[] { };

    }

    /// <summary>
    /// 数据上报方式判断项管理器
    /// </summary>
    public class UploadFlowJudgeOptionManager:ExtensionPoint
    {
        /// <summary>
        /// Shared by every manager instance; keys are levels, so there is at most one judger per
        /// level, and SortedList keeps them in ascending level order.
        /// </summary>
        private readonly static SortedList<UploadFlowJudgerLevel, IUploadFlowJudgeOption> SortedUploadFlowJudgeOptions = new SortedList<UploadFlowJudgerLevel,IUploadFlowJudgeOption>(2);

        internal static UploadFlowType GetUploadFlowType(UploadFlowJudgeParameter parameter)
        {
            IList<IUploadFlowJudgeOption> uploadFlowJudgeOptions = SortedUploadFlowJudgeOptions.Values;
            // Walks backwards, so WorkFlowLevel is asked before SystemParameterLevel; with no
            // judgers registered the result is Unknow.
            for (int i = uploadFlowJudgeOptions.Count - 1; i >= 0; --i)
            {
                UploadFlowType result = uploadFlowJudgeOptions[i].GetUploadFlowType(parameter);
                if (result != UploadFlowType.Unknow)
                {
                    return result;
                }
            }
            return UploadFlowType.Unknow;
        }

        #region ExtensionPoint 成员

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            UploadFlowJudgeOptionRegistor registor = (UploadFlowJudgeOptionRegistor)attribute;
            UploadFlowJudgerLevel level = registor.UploadFlowJudgerLevel;
            // A second judger at an already used level throws instead of replacing the first.
            if (SortedUploadFlowJudgeOptions.ContainsKey(level))
            {
                throw new Exception("数据" + StaticName.Upload + "方式判断项注册错误：已经添加相同优先级的判断器");
            }
            SortedUploadFlowJudgeOptions.Add(level, registor.UploadFlowJudgeOption);
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
        }

        #endregion
    }
}
