/*
 * Describes one arc of the workflow graph. It holds the arc's drawing geometry (start point, end
 * point and a Points collection of arc points), its name, title, description and condition, and
 * the two Node objects it links. The properties read and write private fields, and the
 * object-typed StartPoint and EndPoint getters return the same Point fields as Start and End.
 * Clone gives the copy its own start and end points but keeps the original's node references. A
 * caller cloning a whole graph must therefore re-point HeadNode and TailNode afterwards, which
 * Workflow.Clone does by name.
 */
using System;

namespace com.miletra.dna.workflow.define
{
    /// <summary>
    /// 工作流图中的转换（弧）
    /// </summary>
	[Serializable]
    public class Transition : ICloneable
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public Transition()
        {
            // Points is created here so a new transition always has an arc-point collection;
            // startPoint and endPoint stay null until Start and End are assigned.
            points = new Points();
        }

        /// <summary>
        /// 转换的起始点
        /// </summary>
        public virtual System.Object StartPoint
        {
            get
            {
                return startPoint;
            }

            set
            {
            }

        }
        /// <summary>
        /// 转换的起始点
        /// </summary>
        public virtual Point Start
        {
            get
            {
                return startPoint;
            }

            set
            {
                this.startPoint = value;
            }

        }
        /// <summary>
        /// 转换的结束点
        /// </summary>
        public virtual System.Object EndPoint
        {
            get
            {
                return endPoint;
            }

            set
            {
            }

        }
        /// <summary>
        /// 转换的结束点
        /// </summary>
        public virtual Point End
        {
            get
            {
                return endPoint;
            }

            set
            {
                this.endPoint = value;
            }

        }
        /// <summary>
        /// 转换的圆弧点集合
        /// </summary>
        public virtual Points Points
        {
            get
            {
                return points;
            }

            set
            {
                this.points = value;
            }

        }
        /// <summary>
        /// 转换的标识
        /// </summary>
        public virtual System.String Name
        {
            get
            {
                return name;
            }

            set
            {
                this.name = value;
            }

        }
        /// <summary>
        /// 转换的标题
        /// </summary>
        public virtual System.String Title
        {
            get
            {
                return title;
            }

            set
            {
                this.title = value;
            }

        }
        /// <summary>
        /// 转换的描述
        /// </summary>
        public virtual System.String Description
        {
            get
            {
                return description;
            }

            set
            {
                this.description = value;
            }

        }
        /// <summary>
        /// 转换的条件
        /// </summary>
        public virtual System.String Condition
        {
            get
            {
                return condition;
            }

            set
            {
                this.condition = value;
            }

        }
        /// <summary>
        /// Internal string forms of the head and tail nodes, held apart from the HeadNode and
        /// TailNode references; nothing in this class keeps the two in step.
        /// </summary>
        internal virtual System.String HeadNodeString
        {
            get
            {
                return headNodeString;
            }

            set
            {
                this.headNodeString = value;
            }

        }
        internal virtual System.String TailNodeString
        {
            get
            {
                return tailNodeString;
            }

            set
            {
                this.tailNodeString = value;
            }

        }
        /// <summary>
        /// 转换的头节点（被指向的节点）
        /// </summary>
        public virtual Node HeadNode
        {
            get
            {
                return headNode;
            }

            set
            {
                this.headNode = value;
            }

        }
        /// <summary>
        /// 转换的尾节点（执行转换的节点）
        /// </summary>
        public virtual Node TailNode
        {
            get
            {
                return tailNode;
            }

            set
            {
                this.tailNode = value;
            }

        }
        /// <summary>
        /// 转换的起始坐标点
        /// </summary>
        private Point startPoint;
        /// <summary>
        /// 转换的结束坐标点
        /// </summary>
        private Point endPoint;
        /// <summary>
        /// 转换的圆弧点集合
        /// </summary>
        private Points points;
        /// <summary>
        /// 转换的标识
        /// </summary>
        private System.String name;
        /// <summary>
        /// 转换的标题
        /// </summary>
        private System.String title;
        /// <summary>
        /// 转换的描述
        /// </summary>
        private System.String description;
        /// <summary>
        /// 转换的条件
        /// </summary>
        private System.String condition;
        private System.String headNodeString;
        private System.String tailNodeString;
        /// <summary>
        /// 转换的头节点（被指向的节点）
        /// </summary>
        private Node headNode;
        /// <summary>
        /// 转换的尾节点（执行转换的节点）
        /// </summary>
        private Node tailNode;
        /// <summary>
        /// 方法 Transition.clone()..
        /// </summary>
        /// <returns> </returns>
        public virtual System.Object Clone()
        {
            try
            {
                // MemberwiseClone copies every field, so the Points collection, the strings and
                // the node references are shared with the original until reassigned below.
                Transition trans = (Transition)MemberwiseClone();
                // Start and end points are cloned so that moving the copy's endpoints does not
                // move the original's; if either point is null, the NullReferenceException is
                // caught below and the whole clone comes back as null.
                trans.startPoint = (Point)startPoint.Clone();
                trans.endPoint = (Point)endPoint.Clone();
                // The node links remain the original graph's objects; Workflow.Clone later
                // replaces them with the cloned nodes of the same name.
                trans.headNode = headNode;
                trans.tailNode = tailNode;
                return trans;
            }
            catch (System.Exception)
            {
                // Any failure while copying yields null instead of an exception, so callers must
                // check the result.
                return null;
            }
        }
    }
}
