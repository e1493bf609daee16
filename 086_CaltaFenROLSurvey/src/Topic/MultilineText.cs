/*
 * Models a free-text topic with one text box control, a row count and word limits. The control
 * sits in column A; the full rebuild in ResetControlls takes its row from the dimension creator,
 * while the update path and both lookup helpers use the fixed row "1". Settings round-trip through
 * FromXml and ToXml, and CreateDefaultRules yields a Text statistic.
 */
using System;
using System.Xml;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Statistical;


namespace CaltaFen.ROL.Survey.Topic
{
    /// <summary>
    /// 多行文本
    /// </summary>
    public class MultilineText : TopicBase,IText
    {
        private const string RowDim = "1";
        private const string ColDim = "A";

        /// <summary>
        /// 行数
        /// </summary>
        public int RowCount
        {
            get;
            set;
        }

        /// <summary>
        /// 文本最少字数
        /// </summary>
        public int WordMin { get; set; }

        /// <summary>
        /// 文本最大字数
        /// </summary>
        public int WordMax { get; set; }

        public MultilineText()
        {
            TopicType = TopicType.MultiText;
        }




        /// <summary>
        /// The Text rule carries only the topic's identity: title, key, survey and type.
        /// </summary>
        public override StatiscalBase CreateDefaultRules(int survey,string surveyCode,string guid)
        {
            Text tmpRule = new Text();
            tmpRule.SurveyCode = surveyCode;
            tmpRule.Guid = guid;
            tmpRule.Title = this.Title;
            tmpRule.Key = this.Id;
            tmpRule.SurveyId = survey;
            tmpRule.TopicType = this.TopicType;
            return tmpRule;


        }

        /// <summary>
        /// 重置控件
        /// </summary>
        public override void ResetControlls(bool clearControlls)
        {
            if (clearControlls)
            {
                Controlls.ClearAll();
                DimValueCreater dc = new DimValueCreater(Controlls);
                string rowDim = dc.NewRowDim();
                string valDim = GetDim(rowDim, ColDim);
                this.AddDimension(valDim, this.Title, CtrlType.ct_TextBox);
            }
            else
            {
                // Updates the text box in place when it exists, and otherwise adds it.
                string valDim = GetDim(RowDim, ColDim);

                if (Controlls.ContainsKey(valDim))
                {
                    UpdateDimension(valDim, this.Title, CtrlType.ct_TextBox);
                }
                else
                {
                    this.AddDimension(valDim, this.Title, CtrlType.ct_TextBox);
                }
            }
        }

        public override void FromXml(XmlElement node)
        {
            base.FromXml(node);
            // rowCount is required and throws if missing; wordMin and wordMax come out as 0 when
            // missing or not numeric, because TryParse writes 0 to its out argument on failure.
            RowCount = int.Parse(node.GetAttribute("rowCount"));
            int minWord = -1;
            int maxWord = -1;
            int.TryParse(node.GetAttribute("wordMin"), out minWord);
            int.TryParse(node.GetAttribute("wordMax"), out maxWord);
            this.WordMin = minWord;
            this.WordMax = maxWord;
        }

        public override XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement n = base.ToXml(xmlDoc);

            n.SetAttribute("rowCount", RowCount.ToString());
            n.SetAttribute("wordMin", WordMin.ToString());
            n.SetAttribute("wordMax", WordMax.ToString());

            return n;
        }

        #region 扩展

        /// <summary>
        /// Always names the control at row "1", column A, whatever row the full rebuild chose.
        /// </summary>
        public string GetDimensionName()
        {
            return GetDim(RowDim, ColDim);
        }

        /// <summary>
        /// Returns 0 when the control lookup yields null.
        /// </summary>
        public int GetDataLinkId()
        {
            string dim = GetDim(RowDim, ColDim);

            ICtrlBase ctrl = this.Controlls[dim];
            if (ctrl != null)
            {
                return ctrl.LinkId;
            }

            return 0;
        }
        #endregion

        /// <summary>
        /// 拷贝一份
        /// </summary>
        /// <returns></returns>
        public override TopicBase CopyTopic()
        {
            var objBase = base.CopyTopic();
            var o = (MultilineText)objBase;
            o.RowCount = this.RowCount;
            o.WordMin = this.WordMin;
            o.WordMax = this.WordMax;
            // Controls are rebuilt on the copy rather than carried over.
            o.ResetControlls(true);
            return o;
        }
    }
}
