/*
 * Carries two settable arrays, integer form values and entity strings, with no validation between
 * them.
 */
namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    public class UploadStatusFielterMsg
    {
        /// <summary>
        /// 关联的表单
        /// </summary>
        public int[] Forms
        {
            // Both arrays stay null until a caller assigns them.
            get;
            set;
        }

        /// <summary>
        /// 实体
        /// </summary>
        public string[] Entitys
        {
            get;
            set;
        }
    }
}
