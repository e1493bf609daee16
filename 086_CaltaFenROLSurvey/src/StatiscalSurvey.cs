/*
 * Supplies static accessors to the runtime data, view and entity-view controllers. It also
 * declares the serializable model a statistical survey result is built from: a survey holding
 * topics, each topic holding nodes, plus a decimal value range. The model classes only carry data,
 * and their list members are created empty in the constructors so they can be filled directly.
 */
using System.Collections.Generic;
using System;
using CaltaFen.ROL.Survey.HtmlEditor;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Survey
{
    /// <summary>
    /// Each property calls its factory's NewInstance on every access and returns the controller it
    /// gives. Nothing is held in this class, so each use goes through the factory again.
    /// </summary>
    public class RuntimeCtrl
    {
        public static IDataDefinitionsRuntimeController DataCtrl
        {
            get
            {
                return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            }
        }

        public static IRunTimeViewController ViewCtrl
        {
            get
            {
                return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            }
        }

        public static IEntityViewRuntimeController EntityViewCtrl
        {
            get { return DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController(); }
        }
    }

    /// <summary>
    /// 问卷基类
    /// </summary>
    [Serializable]
    public class StatiscalSurvey
    {
        /// <summary>
        /// 问卷标题
        /// </summary>
        public string Title
        {
            get;
            set;
        }
        /// <summary>
        /// 题目集合
        /// </summary>
        public List<StatiscalTopic> Topics;
        /// <summary>
        /// Starts with an empty topic list, so Topics is not null after construction unless
        /// reassigned.
        /// </summary>
        public StatiscalSurvey()
        {
            Topics = new List<StatiscalTopic>();
        }
    }

    /// <summary>
    /// 题目基类
    /// </summary>
    [Serializable]
    public class StatiscalTopic
    {

        /// <summary>
        /// 问卷节点集合
        /// </summary>
        public List<StatiscalNode> Nodes;
        /// <summary>
        /// 问卷标题
        /// </summary>
        public string Title
        {
            get;
            set;
        }
        public string Key
        {
            get;
            set;
        }
        /// <summary>
        /// 问卷的id
        /// </summary>
        public int SurveyId
        {
            get;
            set;
        }
        /// <summary>
        /// 问卷的code
        /// </summary>
        public string SurveyCode
        {
            get;
            set;
        }
        /// <summary>
        /// 题目类型
        /// </summary>
        public TopicType TopicType
        {
            get;
            set;
        }
        /// <summary>
        /// 题目id
        /// </summary>
        public int TopicId
        {
            set;
            get;
        }

        /// <summary>
        /// 与数量相关的内容是否要在统计结果中展示
        /// </summary>
        public bool DisplayQuantity
        {
            get;
            set;
        }

        /// <summary>
        /// 与合计相关的内容是否要在统计结果中展示
        /// </summary>
        public bool DisplayAccounting
        {
            get;
            set;
        }
        /// <summary>
        /// 与计分相关的内容是否要在统计结果中展示
        /// </summary>
        public bool DisplayScore
        {
            get;
            set;
        }

        /// <summary>
        /// Nodes starts empty, and the three Display flags start false until set.
        /// </summary>
        public StatiscalTopic()
        {
            Nodes = new List<StatiscalNode>();
        }
    }

    /// <summary>
    /// One node of a topic, made of LinkId, Dimension, Title and a decimal Weight, all plain
    /// settable values with no checks.
    /// </summary>
    [Serializable]
    public class StatiscalNode
    {
        public int LinkId
        {
            get;
            set;
        }

        public string Dimension
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public decimal Weight
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 取值区间
    /// </summary>
    [Serializable]
    public class Range
    {
        /// <summary>
        /// 区间起点
        /// </summary>
        public decimal Start
        {
            // Start and End are set independently; nothing here enforces Start <= End.
            get;
            set;
        }
        /// <summary>
        /// 区间终点
        /// </summary>
        public decimal End
        {
            get;
            set;
        }
    }
}
