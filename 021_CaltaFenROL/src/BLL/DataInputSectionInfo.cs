/*
 * Builds section key strings from a region ID, form ID and task ID joined with underscores, ending
 * with a suffix fixed at construction. Callers set the IDs through the properties before calling a
 * builder. Each builder returns null when its required IDs fail the range checks.
 */
using System.Data.SqlClient;
using System.Data.Common;

namespace CaltaFen.ROL.BLL
{
    public class DataInputSectionInfo
    {
        /// <summary>
        /// TaskID，表单指定的TaskID
        /// </summary>
        public int TaskID { get; set; }
        /// <summary>
        /// FormID
        /// </summary>
        public int FormID { get; set; }
        /// <summary>
        /// 区域ID
        /// </summary>
        public int RegionID { get; set; }
        /// <summary>
        /// 连接符
        /// </summary>
        private string _joinSign = "_";
        /// <summary>
        /// 后缀
        /// </summary>
        private string _suffix = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public DataInputSectionInfo() { }

        /// <summary>
        /// 构造函数包括指定后缀
        /// </summary>
        public DataInputSectionInfo(string suffix)
        {
            // A null or empty suffix keeps the default empty one, so keys end right after the task
            // field.
            if (!string.IsNullOrEmpty(suffix))
            {
                _suffix = suffix;
            }
        }

        /// <summary>
        /// 获取区域节点信息
        /// </summary>
        /// <returns>不含名称的区域节点信息</returns>
        public string GetRegSectionInfo()
        {
            // TaskID may be zero but not negative; FormID and RegionID must be positive.
            if (this.TaskID >= 0 && this.FormID > 0 && this.RegionID > 0)
            {
                // Example: RegionID 3, FormID 12, TaskID 0 and no suffix give "3_12_", so the
                // separator stays even when the task field is empty.
                return this.RegionID.ToString() + this._joinSign + this.FormID.ToString() + this._joinSign + (this.TaskID > 0 ? this.TaskID.ToString() : "") + this._suffix;
            }
            return null;
        }
        /// <summary>
        /// 获取区域节点信息
        /// </summary>
        /// <param name="name">区域的名称</param>
        /// <returns>含名称的区域节点信息</returns>
        public string GetRegSectionInfo(string name)
        {
            if (this.TaskID >= 0 && this.FormID > 0 && this.RegionID > 0)
            {
                // A null or empty name still leaves the leading separator, e.g. "_3_12_5".
                return (string.IsNullOrEmpty(name) ? "" : name) + this._joinSign + this.RegionID.ToString() + this._joinSign + this.FormID.ToString() + this._joinSign + (this.TaskID > 0 ? this.TaskID.ToString() : "") + this._suffix;
            }
            return null;
        }
        /// <summary>
        /// 获取表单节点信息
        /// </summary>
        /// <returns>不含名称的表单节点信息</returns>
        public string GetFormSectionInfo()
        {
            if (this.TaskID >= 0 && this.FormID > 0)
            {
                return this.FormID + this._joinSign + (this.TaskID > 0 ? this.TaskID.ToString() : "") + this._suffix;
            }
            return null;
        }
        /// <summary>
        /// 获取表单节点信息
        /// </summary>
        /// <param name="name">表单的名称</param>
        /// <returns>含名称的表单节点信息</returns>
        public string GetFormSectionInfo(string name)
        {
            if (this.TaskID >= 0 && this.FormID > 0)
            {
                // The doubled separator leaves an empty region slot, so name "A", FormID 12 and
                // TaskID 5 give "A__12_5", the same field layout as the named region key.
                return (string.IsNullOrEmpty(name) ? "" : name) + this._joinSign + this._joinSign + this.FormID.ToString() + this._joinSign + (this.TaskID > 0 ? this.TaskID.ToString() : "") + this._suffix;
            }
            return null;
        }
    }
}
