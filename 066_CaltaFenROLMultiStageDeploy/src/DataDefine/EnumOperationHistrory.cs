/*
 * Extends DelHistory with an integer operation type, keeping the same table name and key-value
 * string handling.
 */
namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 更新操作历史类
    /// </summary>
    public class EnumOperationHistrory : DelHistory
    {
        public EnumOperationHistrory()
        {
        }

        /// <summary>
        /// Stays 0 until set; any int is stored without checks.
        /// </summary>
        private int operationType;
        /// <summary>
        /// 获取操作类型 eg 1=插入，2=更新
        /// </summary>
        public int OperationType
        {
            get { return operationType; }
            set { operationType = value; }
        }
    }
}
