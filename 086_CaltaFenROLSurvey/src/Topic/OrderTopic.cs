/*
 * Models a ranking topic in which each option binds to a row dimension with a checkbox in column A
 * and, when text is allowed, a text box in column B. It also keeps a row count, a control row
 * count and a list of decimal weights, all carried through XML, with the weights in
 * invariant-culture format. CreateDefaultRules turns the topic into a Sort statistic carrying the
 * weights. ResetControlls either rebuilds every control or prunes and updates them to match
 * OptionsX. CopyTopic copies settings, weights and options before rebuilding controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Statistical;

namespace CaltaFen.ROL.Survey.Topic
{
    public class OrderTopic : TopicBase,IChoice
    {
        /// <summary>
        /// 列 键
        /// </summary>
        private const string ColDimA = "A";
        /// <summary>
        /// 列 文本
        /// </summary>
        private const string ColDimB = "B";

        /// <summary>
        /// Weights and OptionsX start empty so that ToXml and CopyTopic work before any FromXml.
        /// </summary>
        public OrderTopic()
        {
            TopicType = TopicType.Order;
            OptionsX = new List<MultiChoiceDefine>();
            Weights = new List<decimal>();
        }
        /// <summary>
        /// 行数
        /// </summary>
        public int RowCount
        {
            get;
            set;
        }


        /// <summary>
        /// 行数
        /// </summary>
        public int CtrlRowCount
        {
            get;
            set;
        }


        /// <summary>
        /// One decimal per weight element, in document order; CreateDefaultRules hands this list to
        /// the Sort rule.
        /// </summary>
        public List<decimal> Weights { get; set; }

        /// <summary>
        /// 选项
        /// </summary>
        public List<MultiChoiceDefine> OptionsX { get; set; }

        #region 扩展

        /// <summary>
        /// Returns an empty string for a null or unbound option; otherwise returns its column A
        /// control name.
        /// </summary>
        public string GetDimensionName(MultiChoiceDefine optionBase)
        {
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl))
            {
                return string.Empty;
            }

            string dim = GetDim(optionBase.BindingControl, ColDimA);
            return dim;
        }

        /// <summary>
        /// otherDim is filled only for options that allow text.
        /// </summary>
        public string GetDimensionName(MultiChoiceDefine optionBase, out string otherDim)
        {
            otherDim = string.Empty;
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl))
            {
                return string.Empty;
            }

            string dim = GetDim(optionBase.BindingControl, ColDimA);
            if (optionBase.AllowText)
            {
                otherDim = GetDim(optionBase.BindingControl, ColDimB);
            }

            return dim;
        }


        /// <summary>
        /// Returns 0 for an unbound option or when the control lookup yields null.
        /// </summary>
        public int GetDataLinkId(MultiChoiceDefine optionBase)
        {
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl))
            {
                return 0;
            }

            string dim = GetDim(optionBase.BindingControl, ColDimA);

            ICtrlBase ctrl =this.Controlls[dim];
            if (ctrl != null)
            {
                return ctrl.LinkId;
            }

            return 0;
        }

        /// <summary>
        /// otherDataLink stays 0 unless AllowText is set and the column B lookup is not null.
        /// </summary>
        public int GetDataLinkId(MultiChoiceDefine optionBase, out int otherDataLink)
        {
            otherDataLink = 0;
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl))
            {
                return 0;
            }

            string dim = GetDim(optionBase.BindingControl, ColDimA);

            ICtrlBase ctrl = this.Controlls[dim];
            if (optionBase.AllowText)
            {
                string otherDim =GetDim(optionBase.BindingControl, ColDimB);

                ICtrlBase ctrlText = this.Controlls[otherDim];
                otherDataLink = ctrlText == null ? 0 : ctrlText.LinkId;
            }

            if (ctrl != null)
            {
                return ctrl.LinkId;
            }

            return 0;
        }
        #endregion

        /// <summary>
        /// 解码XML
        /// </summary>
        /// <param name="node"></param>
        public override void FromXml(XmlElement node)
        {
            base.FromXml(node);
            int rowCount;

            // A missing or non-numeric rowCount or ctrlRowCount falls back to 1; the same local
            // serves both.
            if (!int.TryParse(node.GetAttribute("rowCount"), out rowCount))
            {
                rowCount = 1;
            }
            this.RowCount = rowCount;
            if (!int.TryParse(node.GetAttribute("ctrlRowCount"), out rowCount))
            {
                rowCount = 1;
            }
            this.CtrlRowCount = rowCount;

            

            // Options are appended to OptionsX in document order.
            XmlNodeList options = node.SelectNodes("optionxs/option");
            if(options != null)
            {
                MultiChoiceDefine opt;
                foreach (XmlNode optionNode in options)
                {
                    opt = new MultiChoiceDefine();
                    opt.FromXml((XmlElement)optionNode);
                    OptionsX.Add(opt);
                }
            }

            // The weight list is replaced by a new one rather than appended to. Each weight
            // attribute is parsed with the invariant culture, so a dot is the decimal separator,
            // and a malformed value throws.
            XmlNodeList weightNodes = node.SelectNodes("weights/weight");
            if (weightNodes != null)
            {
                Weights = new List<decimal>();
                foreach (XmlElement weightNode in weightNodes)
                {
                    this.Weights.Add(decimal.Parse(weightNode.GetAttribute("weight"), System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }




        /// <summary>
        /// The Sort rule receives the topic's Weights list as its Weight.
        /// </summary>
        public override StatiscalBase CreateDefaultRules(int survey,string surveyCode,string guid)
        {
            Sort tmpRule = new Sort();
            tmpRule.SurveyCode = surveyCode;
            tmpRule.Guid = guid;
            tmpRule.Title = this.Title;
            tmpRule.Key = this.Id;
            tmpRule.SurveyId = survey;
            tmpRule.TopicType = this.TopicType;
            tmpRule.Weight = this.Weights;
            return tmpRule;
        }

        public override XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement n = base.ToXml(xmlDoc);

            n.SetAttribute("rowCount", RowCount.ToString());
            n.SetAttribute("ctrlRowCount", CtrlRowCount.ToString());

            XmlElement options = xmlDoc.CreateElement("optionxs");
            n.AppendChild(options);

            foreach (MultiChoiceDefine optionItem in OptionsX)
            {
                options.AppendChild(optionItem.ToXml(xmlDoc));
            }

            // Weights are written with the invariant culture so FromXml parses them back the same
            // way.
            XmlElement weights = xmlDoc.CreateElement("weights");
            n.AppendChild(weights);

            foreach(var weight in this.Weights)
            {
                XmlElement weightNode = xmlDoc.CreateElement("weight");
                weightNode.SetAttribute("weight", weight.ToString(System.Globalization.CultureInfo.InvariantCulture));
                weights.AppendChild(weightNode);
            }
            return n;
        }

        /// <summary>
        /// 重置控件
        /// </summary>
        public override void ResetControlls(bool clearControlls)
        {
            if (clearControlls)
            {
                // Full rebuild: every option gets a new row dimension, replacing its
                // BindingControl.
                Controlls.ClearAll();
                DimValueCreater dc = new DimValueCreater(Controlls);
                foreach (MultiChoiceDefine optionItem in this.OptionsX)
                {
                    string rowDim = dc.NewRowDim();
                    optionItem.BindingControl = rowDim;

                    string valDim = GetDim(rowDim, ColDimA);
                    this.AddDimension(valDim, optionItem.Title, CtrlType.ct_CheckBox);
                    if (optionItem.AllowText)
                    {
                        valDim = GetDim(rowDim, ColDimB);
                        this.AddDimension(valDim, optionItem.Title, CtrlType.ct_TextBox);
                    }
                }
            }
            else
            {
                // Collects the control names still referenced by bound options, counting a shared
                // name once.
                HashSet<string> dims = new HashSet<string>();

                foreach (MultiChoiceDefine optionItem in this.OptionsX)
                {
                    if (!string.IsNullOrEmpty(optionItem.BindingControl))
                    {
                        string valDim;
                        valDim = GetDim(optionItem.BindingControl, ColDimA);
                        if (!dims.Contains(valDim)) { dims.Add(valDim); }

                        if (optionItem.AllowText)
                        {
                            valDim = GetDim(optionItem.BindingControl, ColDimB);
                            if (!dims.Contains(valDim)) { dims.Add(valDim); }
                        }
                    }
                }

                // Removes controls no option references; the loop runs over a copy, so Remove does
                // not disturb it.
                var optList = new List<ICtrlBase>(Controlls.GetAllOptions());
                for (int optIdx = optList.Count - 1; optIdx >= 0; optIdx--)
                {
                    ICtrlBase opt = optList[optIdx];
                    if (!dims.Contains(opt.Dimension))
                    {
                        Controlls.Remove(opt.Dimension);
                    }
                }

                // Created after the removals, so new row dimensions for unbound options are chosen
                // against the remaining controls.
                DimValueCreater dimCreater = new DimValueCreater(Controlls);
                foreach (MultiChoiceDefine optionItem in this.OptionsX)
                {
                    if (string.IsNullOrEmpty(optionItem.BindingControl))
                    {
                        optionItem.BindingControl = dimCreater.NewRowDim();
                    }
                }

                // Updates existing controls with the current title and type, and adds missing
                // ones; column B is handled only when AllowText is set.
                foreach (MultiChoiceDefine optionItem in this.OptionsX)
                {
                    string valDim;
                    valDim = GetDim(optionItem.BindingControl, ColDimA);
                    if (Controlls.ContainsKey(valDim))
                    {
                        UpdateDimension(valDim, optionItem.Title, CtrlType.ct_CheckBox);
                    }
                    else
                    {
                        this.AddDimension(valDim, optionItem.Title, CtrlType.ct_CheckBox);
                    }

                    if (optionItem.AllowText)
                    {
                        valDim = GetDim(optionItem.BindingControl, ColDimB);
                        if (Controlls.ContainsKey(valDim))
                        {
                            UpdateDimension(valDim, optionItem.Title, CtrlType.ct_TextBox);
                        }
                        else
                        {
                            this.AddDimension(valDim, optionItem.Title, CtrlType.ct_TextBox);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 拷贝一份
        /// </summary>
        /// <returns></returns>
        public override TopicBase CopyTopic()
        {
            var objBase = base.CopyTopic();
            var o = (OrderTopic)objBase;
            o.CtrlRowCount = this.CtrlRowCount;
            o.RowCount = this.RowCount;
            // The copy gets its own weight list, so changing one topic's weights does not change
            // the other's.
            o.Weights = new List<decimal>(this.Weights);
            foreach (var optionItem in this.OptionsX)
            {
                var topicOptionBase = optionItem.CopyOption();
                var optionItm = (MultiChoiceDefine)topicOptionBase;
                o.OptionsX.Add(optionItm);
            }

            // Rebuilding controls gives the copied options new row dimensions and matching
            // controls.
            o.ResetControlls(true);
            return o;
        }
    }
}
