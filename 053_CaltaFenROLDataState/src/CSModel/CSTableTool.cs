/*
 * A serializable data holder made of two strings for order and time and two parallel lists. The
 * constructor creates both lists empty, so callers can add to them without null checks.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataState.CSModel
{
    /// <summary>
    /// 一次上报（确认、退回）操作的统计：操作的次序和时间，以及所涉表单的名称和对应说明
    /// （FormNames 与 Illustrates 按同一序号对应），由数据上报页的操作统计列出。
    /// </summary>
    [Serializable]
    public class CSTableTool
    {
        public CSTableTool()
        {
            FormNames = new List<string>();
            Illustrates = new List<string>();
        }

        /// <summary>操作次序</summary>
        public string UploadCount { get; set; }

        /// <summary>操作时间</summary>
        public string UploadTime { get; set; }

        /// <summary>所涉表单（单位）的名称</summary>
        public List<string> FormNames { get; set; }

        /// <summary>各表单的说明，与 FormNames 同序</summary>
        public List<string> Illustrates { get; set; }
    }
}
