/*
 * Builds a fixed three-item choice list for a parameter editor, ignoring the task group, task,
 * period and context it is given, and ends with the success marker.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.UI.DataInput
{
    public class TaskShowTypeParam : ParaDefine
    {
        public TaskShowTypeParam() { }
        /// <summary>
        /// Sets the inherited parameter fields and the fixed define type string.
        /// </summary>
        public TaskShowTypeParam(string paramName, ParaDataType paramType, string paramTitle)
        {
            this.ParamName = paramName;
            this.ParamType = paramType;
            this.ParamTitle = paramTitle;
            this.ParaDefineType = "TaskShowType";
        }

        public override IEnumerable<ResultData> GetScriptObjects(string taskGrp, int task, string period, CaltaFen.Nep.IContext rolContext)
        {
            string[] _titles = new string[] { "全部任务", "分析任务", "普通任务" };
            for (int i = 0; i < _titles.Length; i++)
            {
                var treeItem = new Controls.TreeItem();
                // Keys are the array positions, so "0", "1" and "2" map to the titles in order;
                // reordering the array changes which title each key names.
                treeItem.Key = i.ToString();
                treeItem.HasChildren = false;
                treeItem.Title = _titles[i];
                treeItem.ImgClassName = "";
                treeItem.ToolTip = _titles[i];
                yield return treeItem;
            }
            yield return Controls.Data.DataItem.ON_SUCCESS;
        }


    }
}
