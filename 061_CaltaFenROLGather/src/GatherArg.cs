/*
 * Carries a gather's condition, parent entity key, executor type, context and a cancel flag with a
 * message into the gather hooks.
 */
using CaltaFen.ROL.Gather;

namespace CaltaFen.ROL.Gather {
    public class GatherArg {
        /// <summary>
        ///  配置的汇总条件（即汇总方式）
        /// </summary>
        public GatherCondition Condition;
        /// <summary>
        /// 汇总是否取消
        /// </summary>
        public bool Canceled;
        public string parentEntityKey;
        public ExecuterType ExeType;
        public string CancelMsg;
        public CaltaFen.Nep.IContext Context;
    }


}
