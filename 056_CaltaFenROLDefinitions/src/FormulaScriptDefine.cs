/*
 * Serializable definition of a task's formula script stored as raw bytes, with a way to copy from
 * another instance.
 */
namespace CaltaFen.ROL.Definitions
{
    [System.Serializable]
    public class FormulaScriptDefine : CaltaFen.ROL.Definitions.BaseDefine
    {
        /// <summary>
        /// 任务id
        /// </summary>
        public int TaskId { get; set; }
        /// <summary>
        /// 脚本
        /// </summary>
        public byte[] Script { get; set; }

        /// <summary>
        /// 从目标对象复制
        /// </summary>
        /// <param name="targetObj"></param>
        public void CopyFrom(FormulaScriptDefine targetObj)
        {
            // Copies only ID, Title, TaskId and Script; Script is an array, so both objects share
            // the same byte buffer afterwards.
            this.ID = targetObj.ID;
            this.Title = targetObj.Title;
            this.TaskId = targetObj.TaskId;
            this.Script = targetObj.Script;
        }
    }
}
