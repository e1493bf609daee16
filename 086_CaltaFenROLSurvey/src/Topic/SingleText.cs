/*
 * Models a single-line text topic with one input control at row "1" and column "A", whose control
 * type comes from the CtrlType property. WordMin and WordMax bound the text length and are
 * persisted, together with the control type, as XML attributes. CreateDefaultRules yields a Text
 * statistics rule with no options.
 */
using System;
using System.Xml;

using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.DAO;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Statistical;

namespace CaltaFen.ROL.Survey.Topic
{
    public class SingleText : TopicBase, IText
    {
        #region Consts

        private const string RowDim = "1";
        private const string ColDim = "A";

        #endregion

        #region Property

        #region ICtrls

        /// <summary>
        /// 控件类型
        /// </summary>
        public CtrlType CtrlType { get; set; }

        #endregion

        /// <summary>
        /// 文本最短长度
        /// </summary>
        public int WordMin { get; set; }
        /// <summary>
        /// 文本最长长度
        /// </summary>
        public int WordMax { get; set; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public SingleText()
        {
            TopicType = Survey.TopicType.SingleText;
        }

        #region 序列化

        /// <summary>
        /// 从XML初始化
        /// </summary>
        public override void FromXml(XmlElement node)
        {
            base.FromXml(node);
            // ctrlType is required and holds the enum's integer value, as ToXml writes it; a
            // missing value makes int.Parse throw.
            this.CtrlType = (CtrlType)int.Parse(node.GetAttribute("ctrlType"));
            var min = -1;
            var max = -1;
            // TryParse sets its out value to 0 when the attribute is missing or not a number, so a
            // missing wordMin reads as 0, and a missing, invalid or zero wordMax reads as 2000.
            int.TryParse(node.GetAttribute("wordMin"), out min);
            int.TryParse(node.GetAttribute("wordMax"), out max);
            WordMin = min;
            WordMax = max == 0 ? 2000 : max;
        }

        /// <summary>
        /// 建立默认统计规则
        /// </summary>
        public override StatiscalBase CreateDefaultRules(int survey, string surveyCode, string guid)
        {
            // Only the identifying fields are set; a text rule has no options.
            var rule = new Text
            {
                SurveyCode = surveyCode,
                Guid = guid,
                Title = this.Title,
                Key = this.Id,
                SurveyId = survey,
                TopicType = TopicType
            };
            return rule;
        }

        /// <summary>
        /// 转换成XML
        /// </summary>
        public override XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement element = base.ToXml(xmlDoc);
            element.SetAttribute("ctrlType", ((int)this.CtrlType).ToString());
            element.SetAttribute("wordMin", this.WordMin.ToString());
            element.SetAttribute("wordMax", this.WordMax.ToString());
            return element;
        }

        #endregion

        /// <summary>
        /// 重设控件集合
        /// </summary>
        public override void ResetControlls(bool clearControlls)
        {
            if (clearControlls)
            {
                //清空所有控件
                Controlls.ClearAll();
                //新建控件
                var Creater = new DimValueCreater(Controlls);
                // The clear path asks DimValueCreater for the first unused row, while the other
                // path and the lookup helpers always use the fixed row "1"; the two agree when no
                // control with row "1" remains after ClearAll.
                var DimX = Creater.NewRowDim();
                var Dimension = GetDim(DimX, ColDim);
                AddDimension(Dimension, this.Title, CtrlType);
            }
            else
            {
                var Dimension = GetDim(RowDim, ColDim);
                if (Controlls.ContainsKey(Dimension))
                {
                    // An existing control gets the current title and control type, so changing
                    // CtrlType and then resetting without clearing retypes it.
                    UpdateDimension(Dimension, Title, CtrlType);
                }
                else
                {
                    AddDimension(Dimension, Title, CtrlType);
                }
            }
        }

        #region 根据设计设置情况取维度

        /// <summary>
        /// 取A列的维度
        /// </summary>
        /// <returns>维度</returns>
        public string GetDimensionName()
        {
            string dim = GetDim(RowDim, ColDim);
            return dim;
        }

        /// <summary>
        /// 取数据源
        /// </summary>
        /// <returns>数据源</returns>
        public int GetDataLinkId()
        {
            string dim = GetDim(RowDim, ColDim);
            // Returns the control's LinkId, or 0 when no control exists at the fixed dimension.
            ICtrlBase ictrl = Controlls[dim];
            if (ictrl != null)
                return ictrl.LinkId;
            return 0;
        }

        #endregion


        /// <summary>
        /// 复制实例
        /// </summary>
        /// <returns>复制结果</returns>
        public override TopicBase CopyTopic()
        {
            ITopicBase itopic = base.CopyTopic();
            var other = (SingleText)itopic;
            other.CtrlType = this.CtrlType;
            other.WordMin = this.WordMin;
            other.WordMax = this.WordMax;
            // The copy gets a new control built from the copied CtrlType and title.
            other.ResetControlls(true);
            return other;
        }
    }
}
