/*
 * Declares serializable statistics containers. They are fill-in-the-blank results mapped by string
 * key to IDigtalBase items, a digital option with display type, durations and title, and a sorting
 * statistic with a shown rank count and per-rank weights.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Survey.HtmlEditor;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using com.miletra.expression.common;
using CaltaFen.Nep;
using System.Web;
using CaltaFen.ROL.Survey.Topic;
using CaltaFen.ROL.Survey.Definition;

namespace CaltaFen.ROL.Survey.Statistical
{
    [Serializable]
    public class StatiscalFillBlanks : StatiscalBase
    {

        /// <summary>
        /// key是linkid
        /// </summary>
        public Dictionary<string, IDigtalBase> FillBlanksOptions
        {
            get;
            set;
        }
        public StatiscalFillBlanks()
        {
            // Created empty so entries can be added at once.
            FillBlanksOptions = new Dictionary<string, IDigtalBase>();
        }
    }

    [Serializable]
    public class DigitalOption : IDigtalBase
    {

        /// <summary>
        /// 类型包括数字和时间
        /// </summary>
        public DigitalDisplaytype Type
        {
            get;
            set;
        }
        /// <summary>
        /// Not initialized here, so Durations is null until assigned.
        /// </summary>
        public List<DurationModel> Durations
        {
            get;
            set;
        }


        public string Title
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 排序情况统计
    /// </summary>
    [Serializable]
    public class Sort : StatiscalBase
    {
        /// <summary>
        /// 展示名次
        /// </summary>
        public int DisplayCount
        {
            get;
            set;
        }
        /// <summary>
        /// 根据排序名次设置的权重列表其中下标为0的权重等级为1
        /// </summary>
        public List<decimal> Weight
        {
            // Not initialized; Weight stays null until set, and DisplayCount starts at 0.
            get;
            set;
        }
    }
}
