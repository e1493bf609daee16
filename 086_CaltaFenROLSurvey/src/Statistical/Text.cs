/*
 * A text-box statistic that is both a StatiscalBase and an IDigtalBase. Its only own member is a
 * list of KeyModel entries, created empty by the constructor so items can be added directly.
 */
using CaltaFen.ROL.BLL;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Topic;
using com.miletra.expression.common;
using System;
using CaltaFen.ROL.Survey.HtmlEditor;

namespace CaltaFen.ROL.Survey.Statistical
{
    /// <summary>
    /// 文本框数据统计基类文本统计一共统计1行；2列独立作答数，总体样例占比，填写数值数
    /// </summary>
    [Serializable]
    public class Text : StatiscalBase, IDigtalBase
    {

        public List<KeyModel> Keys
        {
            get;
            set;
        }

        public Text()
        {
            Keys = new List<KeyModel>();
        }
    }
}
