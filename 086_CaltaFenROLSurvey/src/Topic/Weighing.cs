/*
 * Models a weighting topic in which each option gets one input control in column A, all of the
 * type held in CtrlType, which defaults to an integer text box. An option's BindingControl stores
 * its row, and GetDimensionName and GetDataLinkId rebuild the dimension from it to look up the
 * option's control. ResetControlls either rebuilds every control, or keeps the controls of bound
 * options, drops the rest and adds the missing ones. FromXml and ToXml persist the options along
 * with rowCount, ctrlType and totalWeight attributes.
 */
using System;
using CaltaFen.ROL.Survey.Definition;
using System.Xml;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Statistical;
using System.Collections.Generic;

namespace CaltaFen.ROL.Survey.Topic
{
    public class Weighing : TopicBase, IAnalysisTopic
    {
        #region Consts

        /// <summary>
        /// A列
        /// </summary>
        private const string ColDim = "A";

        #endregion

        #region Property

        /// <summary>
        /// 选项
        /// </summary>
        public List<TopicOptionBaseEx> OptionsX { get; set; }

        /// <summary>
        /// 竖直方向的数量
        /// </summary>
        public int RowCount { get; set; }
        /// <summary>
        /// 控件类型
        /// </summary>
        public CtrlType CtrlType { get; set; }

        /// <summary>
        /// 权重总和（为0不限制）
        /// </summary>
        public int TotalWeight { get; set; }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public Weighing()
        {
            // FromXml replaces this CtrlType default with the ctrlType read from the XML.
            OptionsX = new List<TopicOptionBaseEx>();
            CtrlType = CtrlType.ct_TextBoxOfInt;
            TopicType = TopicType.Weighing;
        }

        #endregion

        #region IXmlSerialize 成员

        /// <summary>
        /// 从XML初始化
        /// </summary>
        public override void FromXml(XmlElement node)
        {
            base.FromXml(node);
            // rowCount, ctrlType and totalWeight are all required here: a missing or non-numeric
            // value makes int.Parse throw, unlike the word limits in SingleText.
            RowCount = int.Parse(node.GetAttribute("rowCount"));
            CtrlType = (CtrlType)int.Parse(node.GetAttribute("ctrlType"));
            TotalWeight = int.Parse(node.GetAttribute("totalWeight"));
            // Options are appended to OptionsX in document order from the optionxs child that
            // ToXml writes.
            var optList = node.SelectNodes("optionxs/option");
            if (optList != null)
                foreach (XmlNode node1 in optList)
                {
                    var od = new TopicOptionBaseEx();
                    od.FromXml((XmlElement)node1);
                    OptionsX.Add(od);
                }
        }

        /// <summary>
        /// 转换成XML
        /// </summary>
        public override XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement element = base.ToXml(xmlDoc);
            element.SetAttribute("rowCount", RowCount.ToString());
            // TotalWeight is written alongside rowCount and ctrlType, and FromXml reads all three
            // back with int.Parse.
            element.SetAttribute("totalWeight", TotalWeight.ToString());
            element.SetAttribute("ctrlType", ((int)CtrlType).ToString());
            var options = xmlDoc.CreateElement("optionxs");
            element.AppendChild(options);
            foreach (var multiChoice in OptionsX)
            {
                options.AppendChild(multiChoice.ToXml(xmlDoc));
            }
            return element;
        }

        #endregion

        #region 控件处理

        /// <summary>
        /// 重设控件集合
        /// </summary>
        public override void ResetControlls(bool clearControlls)
        {
            // Rebuild path: all controls are dropped and the options get new rows in list order,
            // each with a control of the topic's CtrlType; any earlier BindingControl is
            // overwritten.
            if (clearControlls)
            {
                //清空所有控件
                Controlls.ClearAll();

                //新建控件
                var Creater = new DimValueCreater(Controlls);
                foreach (var multiChoiceDefine in this.OptionsX)
                {
                    string rowDim = Creater.NewRowDim();
                    multiChoiceDefine.BindingControl = rowDim;

                    //建立按钮
                    string radioDim = GetDim(rowDim, ColDim);
                    AddDimension(radioDim, multiChoiceDefine.Title, CtrlType);
                }
            }
            else
            {
                //获取现有需要的控件
                var controlsHadded = new HashSet<string>();
                // Reconcile path: the A dimension of each bound option marks a control to keep.
                foreach (var multiChoiceDefine in this.OptionsX)
                {
                    if (!string.IsNullOrEmpty(multiChoiceDefine.BindingControl))
                    {
                        string dim = GetDim(multiChoiceDefine.BindingControl, ColDim);
                        if (!controlsHadded.Contains(dim))
                        {
                            controlsHadded.Add(dim);
                        }
                    }
                }

                //清除无用控件
                var controlls = new System.Collections.Generic.List<ICtrlBase>(Controlls.GetAllOptions());
                // Walks a copied list so that Remove does not change Controlls during enumeration;
                // the controls of deleted options are dropped here.
                for (int iCtrl = controlls.Count - 1; iCtrl >= 0; iCtrl--)
                {
                    ICtrlBase curCtrl = controlls[iCtrl];
                    if (!controlsHadded.Contains(curCtrl.Dimension))
                    {
                        Controlls.Remove(curCtrl.Dimension);
                    }
                }

                //增加控件
                var Creater = new DimValueCreater(Controlls);
                // The creater sees only the surviving controls, so an unbound option can reuse a
                // freed row: with kept rows "1" and "3" and no remaining control on row "2", it
                // gets "2".
                foreach (TopicOptionBaseEx multiChoiceDefine in this.OptionsX)
                {
                    if (string.IsNullOrEmpty(multiChoiceDefine.BindingControl))
                    {
                        multiChoiceDefine.BindingControl = Creater.NewRowDim();
                    }
                }
                //增加控件
                foreach (TopicOptionBaseEx mcdefine in this.OptionsX)
                {
                    string dim = GetDim(mcdefine.BindingControl, ColDim);
                    if (Controlls.ContainsKey(dim))
                    {
                        // UpdateDimension is passed the current CtrlType, so changing CtrlType and
                        // resetting without clearing retypes every existing control.
                        UpdateDimension(dim, mcdefine.Title, this.CtrlType);
                    }
                    else
                    {
                        AddDimension(dim, mcdefine.Title, this.CtrlType);
                    }
                }
            }
        }


        #endregion

        #region 根据设计设置情况取维度

        /// <summary>
        /// 取A列的维度
        /// </summary>
        /// <param name="optionBase">系列</param>
        /// <returns>维度</returns>
        public string GetDimensionName(TopicOptionBase optionBase)
        {
            // A null or unbound option yields an empty string.
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl)) return string.Empty;
            string dim = GetDim(optionBase.BindingControl, ColDim);
            return dim;
        }

        /// <summary>
        /// 取数据源
        /// </summary>
        /// <param name="optionBase">系列</param>
        /// <returns>数据源</returns>
        public int GetDataLinkId(TopicOptionBase optionBase)
        {
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl))
                return 0;
            string dim = GetDim(optionBase.BindingControl, ColDim);
            // Returns the LinkId of the option's control, or 0 when the option is unbound or no
            // control is found.
            ICtrlBase ictrl = Controlls[dim];
            if (ictrl != null)
                return ictrl.LinkId;
            return 0;
        }

        #endregion


        public override StatiscalBase CreateDefaultRules(int survey ,string surveyCode, string guid)
        {
            // Unlike SingleChoice, the rule gets no OptionModel entries, only the topic's
            // identifying fields.
            var rule = new Choice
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
        /// 复制实例
        /// </summary>
        /// <returns>复制结果</returns>
        public override TopicBase CopyTopic()
        {
            // base.CopyTopic must return a Weighing for this cast to succeed.
            ITopicBase itopic = base.CopyTopic();
            var other = (Weighing)itopic;
            other.CtrlType = this.CtrlType;
            other.RowCount = this.RowCount;
            other.TotalWeight = this.TotalWeight;
            foreach (var multiChoiceDefine in this.OptionsX)
            {
                // The cast requires CopyOption to return a TopicOptionBaseEx for these options.
                other.OptionsX.Add((TopicOptionBaseEx)multiChoiceDefine.CopyOption());
            }
            // Rebuilds the copy's controls and assigns each copied option a new row, replacing any
            // copied binding.
            other.ResetControlls(true);
            return other;
        }
    }
}
