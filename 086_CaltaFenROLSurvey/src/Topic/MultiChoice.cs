/*
 * Models a multiple-choice topic in which each option binds to a row dimension. That dimension
 * holds a checkbox control in column A and, when the option allows text, a text box in column B.
 * FromXml and ToXml carry the row count, the choice limits and the options, and CreateDefaultRules
 * turns the options into a Choice statistic. ResetControlls keeps the controls in step with
 * OptionsX, either rebuilding them all or pruning and updating them in place. The lookup helpers
 * derive control names and link ids from an option's BindingControl, and CopyTopic copies the
 * options before rebuilding controls, so the copy gets new bindings.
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
    /// <summary>
    /// 多选题
    /// </summary>
    public class MultiChoice :TopicBase,IChoice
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
        /// 行数
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        /// 最小选择数
        /// </summary>
        public int MinChoice { get; set; }

        /// <summary>
        /// 最大选择数
        /// </summary>
        public int MaxChoice { get; set; }

        /// <summary>
        /// 选项
        /// </summary>
        public List<MultiChoiceDefine> OptionsX { get; set; }

        /// <summary>
        /// OptionsX starts empty; FromXml appends to it rather than replacing it.
        /// </summary>
        public MultiChoice()
        {
            OptionsX = new List<MultiChoiceDefine>();
            TopicType = TopicType.MultiChoice;
        }

        /// <summary>
        /// 解码XML
        /// </summary>
        /// <param name="node"></param>
        public override void FromXml(XmlElement node)
        {
            base.FromXml(node);
            // These three attributes are required: int.Parse throws when one is missing
            // (GetAttribute then returns an empty string) or is not a whole number.
            RowCount = int.Parse(node.GetAttribute("rowCount"));
            MinChoice = int.Parse(node.GetAttribute("minChoice"));
            MaxChoice = int.Parse(node.GetAttribute("maxChoice"));

            // Each option element under optionxs is decoded into its own MultiChoiceDefine, in
            // document order.
            XmlNodeList options = node.SelectNodes("optionxs/option");
            if (options != null)
            {
                MultiChoiceDefine opt;
                foreach (XmlNode optionNode in options)
                {
                    opt= new MultiChoiceDefine();
                    opt.FromXml((XmlElement)optionNode);
                    OptionsX.Add(opt);
                }
            }
        }

        /// <summary>
        /// Writes the same attributes and an optionxs element that FromXml reads back.
        /// </summary>
        public override XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement n = base.ToXml(xmlDoc);

            n.SetAttribute("rowCount", RowCount.ToString());
            n.SetAttribute("minChoice", MinChoice.ToString());
            n.SetAttribute("maxChoice", MaxChoice.ToString());

            XmlElement options = xmlDoc.CreateElement("optionxs");
            n.AppendChild(options);

            foreach (MultiChoiceDefine optionItem in OptionsX)
            {
                options.AppendChild(optionItem.ToXml(xmlDoc));
            }

            return n;
        }

        /// <summary>
        /// Each option becomes an OptionModel keyed by the option's Id and counted as a percentage;
        /// samples are not displayed by default.
        /// </summary>
        public override Statistical.StatiscalBase CreateDefaultRules(int survey,string surveyCode,string guid)
        {
            Choice tmpRule = new Choice();
            tmpRule.SurveyCode = surveyCode;
            tmpRule.Guid = guid;
            tmpRule.Title = this.Title;
            tmpRule.Key = this.Id;
            tmpRule.SurveyId = survey;
            tmpRule.TopicType = this.TopicType;
            tmpRule.DisplaySamples = false;
            for (int i = 0; i < this.OptionsX.Count; i++)
            {
                MultiChoiceDefine option = this.OptionsX[i];
                OptionModel opm = new OptionModel();
                opm.Title = option.Title;
                opm.OptionKey = option.Id;
                opm.Type = StataisType.Percentage;
                tmpRule.Options.Add(opm);
            }

            return tmpRule;
        }

        /// <summary>
        /// 重置控件
        /// </summary>
        public override void ResetControlls(bool clearControlls)
        {
            if (clearControlls)
            {
                // Full rebuild: every option gets a new row dimension, overwriting any earlier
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
                // Incremental path: first collect every control name still referenced by a bound
                // option; a name shared by two options is kept once.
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

                // Controls whose dimension is no longer referenced are removed, including a text
                // box left after AllowText was turned off; looping over a copy keeps Remove from
                // disturbing the iteration.
                var optList = new List<ICtrlBase>(Controlls.GetAllOptions());
                for (int optIdx = optList.Count-1; optIdx >= 0; optIdx--)
                {
                    ICtrlBase opt = optList[optIdx];
                    if (!dims.Contains(opt.Dimension))
                    {
                        Controlls.Remove(opt.Dimension);
                    }
                }

                // The creator is built after the removals, so unbound options get row dimensions
                // chosen against the controls that remain.
                DimValueCreater dimCreater = new DimValueCreater(Controlls);
                foreach (MultiChoiceDefine optionItem in this.OptionsX)
                {
                    if (string.IsNullOrEmpty(optionItem.BindingControl))
                    {
                        optionItem.BindingControl = dimCreater.NewRowDim();
                    }
                }

                // Existing controls get the current title and type, and missing ones are added; a
                // text box is touched only when AllowText is set.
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

        #region 扩展

        /// <summary>
        /// Returns an empty string for a null option or one not yet bound; otherwise returns the
        /// option's checkbox control name.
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
        /// otherDim stays empty unless the option allows text.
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
        /// Returns 0 when the option is unbound or when the control lookup yields null.
        /// </summary>
        public int GetDataLinkId(MultiChoiceDefine optionBase)
        {
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl))
            {
                return 0;
            }

            string dim = GetDim(optionBase.BindingControl, ColDimA);

            ICtrlBase ctrl = this.Controlls[dim];
            if (ctrl != null)
            {
                return ctrl.LinkId;
            }

            return 0;
        }

        /// <summary>
        /// otherDataLink stays 0 unless AllowText is set and the text-box lookup is not null; the
        /// checkbox id is resolved separately.
        /// </summary>
        public int GetDataLinkId(MultiChoiceDefine optionBase, out int otherDataLink)
        {
            otherDataLink = 0;
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl))
            {
                return 0;
            }

            string dim = GetDim(optionBase.BindingControl, ColDimA);

            var ctrl = this.Controlls[dim];
            if (optionBase.AllowText)
            {
                string otherDim = GetDim(optionBase.BindingControl, ColDimB);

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
        /// 拷贝一份
        /// </summary>
        /// <returns></returns>
        public override TopicBase CopyTopic()
        {
            // The base copy must create a MultiChoice, or the cast throws; MinChoice and MaxChoice
            // are carried over here.
            var objBase = base.CopyTopic();
            var o = (MultiChoice)objBase;
            o.RowCount = this.RowCount;
            o.MinChoice = this.MinChoice;
            o.MaxChoice = this.MaxChoice;
            // Each option is copied through CopyOption and must come back as a MultiChoiceDefine.
            foreach (var optionItem in this.OptionsX)
            {
                var topicOptionBase = optionItem.CopyOption();
                var optionItm = (MultiChoiceDefine)topicOptionBase;
                o.OptionsX.Add(optionItm);
            }

            // Rebuilding controls on the copy assigns its options new row dimensions and creates
            // matching controls.
            o.ResetControlls(true);
            return o;
        }
    }
}
