using System;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Workflow.Participant
{
    /// <summary>
    /// 参与者策略扩展特性
    /// </summary>
    public class ParticipantStrategyRegistor : ExtensionAttribute
    {
        /// <summary>
        /// 参与者策略唯一标识
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 参与者策略所对应类类型
        /// </summary>
        public Type Type { get; set; }

        /// <summary> 
        /// 构造函数
        /// </summary>
        public ParticipantStrategyRegistor(int id, Type type)
        {
            // The ID and the type are not checked here; a null Type fails only when Register reads
            // it.
            this.ID = id;
            this.Type = type;
        }
    }
}
