/*
 * Adapts a Workflow definition to the IWorkflowInfo interface by reading straight through to the
 * wrapped object on every property access, so nothing is cached and later changes to the Workflow
 * show up at once. Parameter definitions are turned into DefaultParameterInfo objects on demand,
 * each holding the parameter name, the name of its data type and a reference back to the wrapper
 * that made it.
 */
using System;
using System.Collections;

using com.miletra.dna.workflow.define;

namespace com.miletra.dna.workflow.engine
{
    /// <summary>
    /// 工作流定义包装对象
    /// </summary>
    public class DefaultWorkflowInfo : IWorkflowInfo
    {
        #region ParameterInfo
        public class DefaultParameterInfo : IParameterInfo
        {
            public virtual string Name
            {
                get { return name; }
            }
            public virtual string Type
            {
                get { return type; }
            }

            /// <summary>
            /// Back-reference to the wrapper that created this entry; it is set once in the
            /// constructor and never changed.
            /// </summary>
            public DefaultWorkflowInfo Enclosing_Instance
            {
                get { return enclosingInstance; }
            }

            internal DefaultParameterInfo(DefaultWorkflowInfo enclosingInstance, String name, String type)
            {
                InitBlock(enclosingInstance);
                this.name = name;
                this.type = type;
            }
            private void InitBlock(DefaultWorkflowInfo enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }
            private DefaultWorkflowInfo enclosingInstance;
            private String name;
            private String type;
        }
        #endregion


        /// <summary>
        /// Builds a new list on each call, one entry per parameter in the definition's order, so
        /// changing the list does not touch the definition; returns null rather than an empty list
        /// when the definition has no parameter collection.
        /// </summary>
        public virtual IList ParameterInfos
        {
            get
            {
                Parameters pList = fWorkflow.Parameters;
                if (pList == null)
                    return null;

                IList list = new ArrayList();
                for (int i = 0; i < pList.size(); i++)
                {
                    Parameter p = pList.get_Renamed(i);
                    list.Add(new DefaultParameterInfo(this, p.Name, p.DataType.name()));
                }
                return list;
            }
        }

        public virtual string EngineID
        {
            get
            {
                return fWorkflow.EngineID;
            }
        }

        private Workflow fWorkflow;

        public DefaultWorkflowInfo(Workflow workflow)
        {
            this.fWorkflow = workflow;
        }

        public virtual string Condition
        {
            get { return fWorkflow.Condition; }
        }

        public virtual string Description
        {
            get { return fWorkflow.Description; }
        }

        public virtual string ID
        {
            get { return fWorkflow.Guid; }
        }

        public virtual string Name
        {
            get { return fWorkflow.Name; }
        }

        public virtual long Version
        {
            get { return fWorkflow.Version; }
        }
    }
}
