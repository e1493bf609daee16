/*
 * Holds one workflow definition: its identity and metadata, parameters, dimensions, node and
 * transition collections, an entry condition and free-form extended data. Definitions are read
 * from and written to XML through WorkflowLoader, and the string forms are encoded as GBK bytes.
 * The static createWorkflow factories build an instance with a null engine ID and then load into
 * it. GetSortedNodes walks the graph breadth-first from the start node. Clone copies each
 * collection and then re-links the copies by name, so names must be unique for the copy to be
 * wired correctly.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;


namespace com.miletra.dna.workflow.define
{
    /// <summary>
    /// 工作流的定义结构
    /// </summary>
	[Serializable]
    public class Workflow : System.ICloneable
    {
        /// <summary>
        /// 带有引擎唯一标识的工作流构造器
        /// </summary>
        /// <param name="engineID">引擎唯一标识</param>
        public Workflow(String engineID)
        {
            // Every collection is created empty here, so a new definition can be filled by the
            // loader or by callers without null checks; the scalar fields keep their default
            // values.
            this.engineID = engineID;
            this.parameters = new Parameters();
            this.nodes = new Nodes();
            this.transitions = new Transitions();
            this.dimensions = new Dimensions();
        }

        /// <summary>
        /// 通过xml定义创建工作流定义实体
        /// </summary>
        /// <param name="xml">工作流定义xml</param>
        /// <returns></returns>
        public static Workflow createWorkflow(string xml)
        {
            // The engine ID is left null; callers that need one set EngineID after the definition
            // is loaded.
            Workflow ws = new Workflow(null);
            ws.load(xml);
            return ws;
        }

        /// <summary>
        /// 通过字节流创建工作流定义实体
        /// </summary>
        /// <param name="is_Renamed">工作流定义文件字节流</param>
        /// <returns></returns>
        public static Workflow createWorkflow(Stream is_Renamed)
        {
            Workflow ws = new Workflow(null);
            ws.load(is_Renamed);
            return ws;
        }

        /// <summary>
        /// 设置引擎唯一标识
        /// </summary>
        public virtual String EngineID
        {
            get
            {
                return engineID;
            }

            set
            {
                this.engineID = value;
            }

        }
        private bool isComplete_Renamed_Field = false;
        internal virtual bool Complete
        {
            get
            {
                return isComplete_Renamed_Field;
            }

            set
            {
                this.isComplete_Renamed_Field = value;
            }

        }
        /// <summary>
        /// 工作流的全局唯一标识
        /// </summary>
        public virtual System.String Guid
        {
            get
            {
                return guid;
            }

            set
            {
                this.guid = value;
            }

        }
        /// <summary>
        /// 工作流的标识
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
        /// 工作流的标题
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
        /// 工作流的描述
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
        /// 工作流的版本号
        /// </summary>
        public virtual long Version
        {
            get
            {
                return version;
            }

            set
            {
                this.version = value;
            }

        }
        /// <summary>
        /// 工作流的创建时间
        /// </summary>
        public virtual System.DateTime CreateTime
        {
            get
            {
                return createTime;
            }

            set
            {
                this.createTime = value;
            }

        }
        /// <summary>
        /// 工作流的修改时间
        /// </summary>
        public virtual System.DateTime ModifyTime
        {
            get
            {
                return modifyTime;
            }

            set
            {
                this.modifyTime = value;
            }

        }
        /// <summary>
        /// 工作流的超时时间
        /// </summary>
        public virtual int OverTime
        {
            get
            {
                return overTime;
            }

            set
            {
                this.overTime = value;
            }

        }
        /// <summary>
        /// 工作流的参数
        /// </summary>
        public virtual Parameters Parameters
        {
            get
            {
                return parameters;
            }

            set
            {
                this.parameters = value;
            }

        }
        public virtual Dimensions Dimensions
        {
            get
            {
                return dimensions;
            }

            set
            {
                this.dimensions = value;
            }

        }
        /// <summary>
        /// 工作流的节点
        /// </summary>
        public virtual Nodes Nodes
        {
            get
            {
                return nodes;
            }

            set
            {
                this.nodes = value;
            }

        }
        /// <summary>
        /// 工作流的转换
        /// </summary>
        public virtual Transitions Transitions
        {
            get
            {
                return transitions;
            }

            set
            {
                this.transitions = value;
            }

        }
        /// <summary>
        /// 工作流进入的条件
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
        internal virtual System.String[] ExtendedDatas
        {
            get
            {
                return extendedDatas;
            }

            set
            {
                this.extendedDatas = value;
            }

        }
        /// <summary>
        /// 从xml中加载到工作流定义结构
        /// </summary>
        /// <param name="xml">工作流的定义xml</param>
        public virtual void load(string xml)
        {
            try
            {
                // The XML text is turned into GBK bytes in memory and passed to the stream
                // overload; an IOException is rethrown wrapped in WorkflowException.
                MemoryStream is_Renamed = new MemoryStream(Encoding.GetEncoding("GBK").GetBytes(xml));
                load(is_Renamed);
            }
            catch (IOException ioe)
            {
                throw new WorkflowException(ioe);
            }
        }

        /// <summary>
        /// 从资源中加载到工作流定义结构
        /// </summary>
        /// <param name="is_Renamed">工作流定义的字节流</param>
        public virtual void load(Stream is_Renamed)
        {
            WorkflowLoader.load(this, is_Renamed);
        }

        /// <summary>
        /// 将工作流定义结构存储为xml格式
        /// </summary>
        /// <returns>xml格式的工作流定义</returns>
        public virtual string save()
        {
            // The loader writes into an in-memory buffer, and its whole contents are then decoded
            // as GBK, the same encoding that load(string) uses.
            MemoryStream os_Renamed = new MemoryStream();
            WorkflowLoader.save(this, os_Renamed);
            try
            {
                return Encoding.GetEncoding("GBK").GetString(os_Renamed.ToArray());
            }
            catch (IOException ioe)
            {
                throw new WorkflowException(ioe);
            }
            finally
            {
            }
        }

        /// <summary>
        /// 将工作流定义结构存储为xml格式并输出到字节流中
        /// </summary>
        /// <param name="stream">工作流定义的输出字节流</param>
        public virtual void save(Stream stream)
        {
            WorkflowLoader.save(this, stream);
        }

        /// <summary>
        /// 设置扩展数据
        /// </summary>
        public virtual void setExtendedData(System.String key, System.String value_Renamed)
        {
            // Extended data is a flat array of alternating keys and values, for example
            // {"a","1","b","2"}; the lock serialises writers on this instance.
            lock (this)
            {
                if (key == null)
                    throw new System.ArgumentException("扩展配置的KEY不能为null!");
                // With no array yet, a non-null value creates the first pair, and a null value
                // changes nothing.
                if (extendedDatas == null)
                {
                    if (value_Renamed != null)
                    {
                        this.extendedDatas = new System.String[] { key, value_Renamed };
                    }
                    return;
                }
                // Keys sit at even indexes, and the condition i + 1 < Length stops at the last
                // full pair. An existing key gets its value replaced, even by null, so the key
                // stays in the array.
                for (int i = 0; i + 1 < extendedDatas.Length; i += 2)
                {
                    if (key.Equals(extendedDatas[i]))
                    {
                        extendedDatas[i + 1] = value_Renamed;
                        return;
                    }
                }
                // A new key with a null value is not stored.
                if (value_Renamed == null)
                    return;
                // A new pair is appended by copying into an array two slots longer: {"a","1"} plus
                // key "b" with value "2" becomes {"a","1","b","2"}.
                System.String[] dests = new System.String[extendedDatas.Length + 2];
                for (int i = 0; i < extendedDatas.Length; i++)
                {
                    dests[i] = extendedDatas[i];
                }
                dests[extendedDatas.Length] = key;
                dests[extendedDatas.Length + 1] = value_Renamed;
                extendedDatas = dests;
            }
        }

        public IList<Node> GetSortedNodes()
        {
            // An empty node collection returns an empty list without calling Search, which would
            // otherwise begin at the start node.
            if (this.nodes.size() == 0)
            {
                return new List<Node>();
            }
            return this.Search();
        }

        private IList<Node> Search()
        {
            // Breadth-first walk from Nodes.StartNode; names already added are kept in nodesName,
            // so each node name appears once in the result, in the order it was first dequeued.
            List<Node> result = new List<Node>(this.nodes.size());
            HashSet<String> nodesName = new HashSet<string>();
            Queue<Node> queueNode = new Queue<Node>();
            queueNode.Enqueue(this.nodes.StartNode);
            while (queueNode.Count != 0)
            {
                Node curNode = queueNode.Dequeue();
                // A node can be queued more than once if several paths reach it before it is
                // visited; this check keeps the later copies out of the result.
                if (!nodesName.Contains(curNode.Name))
                {
                    result.Add(curNode);
                    nodesName.Add(curNode.Name);
                }
                for (int i = 0; i < curNode.OutTransitions.size(); i++)
                {
                    // The walk follows each outgoing transition's TailNode, and nodes not
                    // reachable this way from the start node are left out. For example, if the
                    // start node S has out-transitions with TailNodes A and B, and A has one with
                    // TailNode B, the result is S, A, B: B is queued twice but added once.
                    Node nextNode = curNode.OutTransitions.get_Renamed(i).TailNode;
                    if (!nodesName.Contains(nextNode.Name))
                    {
                        queueNode.Enqueue(nextNode);
                    }
                }
            }
            // The list is returned read-only, so callers cannot change the computed order through
            // it.
            return result.AsReadOnly();
        }

        private void InitNodeAndTransitionMap(out Dictionary<string, Node> nodesMap, out Dictionary<string, Transition> transitionsMap)
        {
            // Builds name-keyed maps of the nodes and transitions; Dictionary.Add throws
            // ArgumentException on a duplicate name and ArgumentNullException on a null name.
            nodesMap = new Dictionary<string, Node>(this.nodes.size());
            transitionsMap = new Dictionary<string, Transition>(this.transitions.size());
            for (int i = 0; i < this.nodes.size(); i++)
            {
                Node tempNode = this.nodes.get_Renamed(i);
                nodesMap.Add(tempNode.Name, tempNode);
            }
            for (int i = 0; i < this.transitions.size(); i++)
            {
                Transition tempTrans = this.transitions.get_Renamed(i);
                transitionsMap.Add(tempTrans.Name, tempTrans);
            }
        }

        /// <summary>
        /// 获取扩展数据
        /// </summary>
        public virtual System.String getExtendedData(System.String key)
        {
            if (key == null)
                throw new System.ArgumentException("扩展配置的KEY不能为null!");
            if (extendedDatas == null)
                return null;
            // Uses the same even-index key scan as setExtendedData; a missing key and a key stored
            // with a null value both return null.
            for (int i = 0; i + 1 < extendedDatas.Length; i += 2)
            {
                if (key.Equals(extendedDatas[i]))
                {
                    return extendedDatas[i + 1];
                }
            }
            return null;
        }

        /// <summary>
        /// 方法 Workflow.clone()..
        /// 
        /// </summary>
        /// <returns>
        /// </returns>
        public virtual System.Object Clone()
        {
            try
            {
                // MemberwiseClone gives a shallow copy; each collection is then replaced by the
                // result of its own Clone.
                Workflow ws = (Workflow)MemberwiseClone();
                ws.createTime = System.DateTime.Now;
                ws.createTime = new System.DateTime(createTime.Ticks);
                ws.modifyTime = System.DateTime.Now;
                ws.modifyTime = new System.DateTime(modifyTime.Ticks);
                ws.parameters = (Parameters)parameters.Clone();
                ws.dimensions = (Dimensions)dimensions.Clone();
                ws.nodes = (Nodes)nodes.Clone();
                ws.transitions = (Transitions)transitions.Clone();
                ws.condition = condition;
                // The extended-data array is copied element by element, so setExtendedData on the
                // copy does not overwrite the original's values; the strings themselves are
                // shared.
                if (extendedDatas != null)
                {
                    ws.extendedDatas = new System.String[extendedDatas.Length];
                    extendedDatas.CopyTo(ws.extendedDatas, 0);
                }
                // Each node's in and out transition lists are rewritten slot by slot with the
                // transition of the same name from the cloned collection. Removing then adding at
                // index j keeps the list's order and size. If find matches no name, it returns
                // null, and that slot is left holding null.
                for (int i = 0; i < ws.Nodes.size(); i++)
                {
                    Node tmpNode = ws.Nodes.get_Renamed(i);
                    Transitions tmpTransitions;
                    tmpTransitions = tmpNode.InTransitions;
                    for (int j = 0; j < tmpTransitions.size(); j++)
                    {
                        System.String transName = tmpTransitions.get_Renamed(j).Name;
                        tmpTransitions.remove(j);
                        tmpTransitions.add(j, ws.Transitions.find(transName));
                    }
                    tmpTransitions = tmpNode.OutTransitions;
                    for (int j = 0; j < tmpTransitions.size(); j++)
                    {
                        System.String transName = tmpTransitions.get_Renamed(j).Name;
                        tmpTransitions.remove(j);
                        tmpTransitions.add(j, ws.Transitions.find(transName));
                    }
                }
                // Each cloned transition's HeadNode and TailNode are replaced by the node of the
                // same name in the cloned node collection; a null HeadNode or TailNode throws, and
                // the catch turns that into a null result.
                for (int i = 0; i < ws.Transitions.size(); i++)
                {
                    Transition tmpTrans = ws.Transitions.get_Renamed(i);
                    tmpTrans.HeadNode = ws.Nodes.find(tmpTrans.HeadNode.Name);
                    tmpTrans.TailNode = ws.Nodes.find(tmpTrans.TailNode.Name);
                }
                return ws;
            }
            catch (System.Exception)
            {
                // Any exception during copying or re-linking makes Clone return null instead of a
                // partial copy.
                return null;
            }
        }

        /// <summary>
        /// 工作流定义的全局唯一标识
        /// </summary>
        private System.String guid;
        /// <summary>
        /// 工作流定义的标识
        /// </summary>
        private System.String name;
        /// <summary>
        /// 工作流定义的标题
        /// </summary>
        private System.String title;
        /// <summary>
        /// 工作流定义的描述
        /// </summary>
        private System.String description;
        /// <summary>
        /// 工作流定义的版本号
        /// </summary>
        private long version;
        /// <summary>
        /// 工作流定义的创建时间
        /// </summary>
        private System.DateTime createTime;
        /// <summary>
        /// 工作流定义的修改时间
        /// </summary>
        private System.DateTime modifyTime;
        /// <summary>
        /// 工作流定义的超时时间
        /// </summary>
        private int overTime;
        /// <summary>
        /// 工作流定义的参数
        /// </summary>
        private Parameters parameters;
        /// <summary>
        /// 工作类定义上下文中的工作尺寸
        /// <remarks>
        /// 时间尺寸用来设定业务操作的绝对时间，和操作所发生的时间属性，这样可以对一些周期性出现的操作进行控制
        /// 例如：季末每天结账后不允许修改单据，可以设置时间尺寸为“日”，这样所有操作的时间粒度都是“日”，
        /// 工作流的进入条件可以设置为“日.天&lt;0，或者是日.天&gt;30”，就表示只有每月的前三十天可以执行所有操作
        /// </remarks>
        /// </summary>
        private Dimensions dimensions;
        /// <summary>
        /// 工作流的节点
        /// </summary>
        private Nodes nodes;
        /// <summary>
        /// 工作流的转换
        /// </summary>
        private Transitions transitions;
        /// <summary>
        /// 工作流的进入条件
        /// </summary>
        private System.String condition;
        /// <summary>
        /// Flat key/value pairs managed by setExtendedData and getExtendedData; the array stays
        /// null until the first non-null value is set.
        /// </summary>
        private System.String[] extendedDatas;
        /// <summary>
        /// 引擎唯一标识
        /// </summary>
        private String engineID;
    }	
}
