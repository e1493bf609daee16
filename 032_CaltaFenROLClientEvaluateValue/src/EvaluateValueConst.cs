namespace CaltaFen.ROL.Client.EvaluateValue
{
    /// <summary>
    /// 评估单位编辑的协议名：模型 ModelNUpdate 的动作，与 SelectAction 的 "Update"、"NewUnit" 对应。
    /// </summary>
    public class EvaluateValueConst
    {
        /// <summary>
        /// 模型名
        /// </summary>
        public const string ModelName = "ModelNUpdate";

        /// <summary>
        /// 修改评估单位
        /// </summary>
        public const string ActionUpdate = ModelName + ".Update";

        /// <summary>
        /// 新增评估单位
        /// </summary>
        public const string ActionNewUnit = ModelName + ".NewUnit";
    }
}
