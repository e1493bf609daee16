/*
 * Models a single-choice topic in which each option maps to one row of controls: a radio button in
 * column A and, when the option allows text, a text box in column B. An option's BindingControl
 * keeps its row, and GetDimensionName and GetDataLinkId rebuild the A and B dimensions from it to
 * find controls in Controlls. ResetControlls either rebuilds every control with fresh rows or
 * reconciles the existing controls with the current options. FromXml and ToXml persist the options
 * under an "optionxs" child, and CreateDefaultRules turns them into a percentage statistics rule.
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
    /// 单项选择
    /// </summary>
    public class SingleChoice : TopicBase, IChoice
    {
        #region Consts

        /// <summary>
        /// A列
        /// </summary>
        private const string ColDimA = "A";

        /// <summary>
        /// B列
        /// </summary>
        private const string ColDimB = "B";

        #endregion

        #region Property

        /// <summary>
        /// 竖直方向的数量
        /// </summary>
        public int RowCount { get; set; }

        #endregion

        /// <summary>
        /// 选项
        /// </summary>
        public List<MultiChoiceDefine> OptionsX { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SingleChoice()
        {
            // OptionsX starts empty; FromXml and CopyTopic append to it rather than replacing it.
            OptionsX = new List<MultiChoiceDefine>();
            TopicType = TopicType.SingleChoice;
        }

        /// <summary>
        /// 从XML初始化
        /// </summary>
        public override void FromXml(XmlElement node)
        {
            base.FromXml(node);
            // rowCount is required: a missing or non-numeric value makes int.Parse throw before
            // any option is read.
            RowCount = int.Parse(node.GetAttribute("rowCount"));

            // Each option element is read through MultiChoiceDefine.FromXml and appended to
            // OptionsX in document order, matching the layout ToXml writes.
            var optList = node.SelectNodes("optionxs/option");
            if (optList != null)
                foreach (
                    MultiChoiceDefine optionx in
                        optList
                            .Cast<XmlNode>()
                            .Select(
                                node1 => {
                                             var op = new MultiChoiceDefine();
                                             op.FromXml((XmlElement) node1);
                                             return op;
                                         }))
                {
                    OptionsX.Add(optionx);
                }
        }

        /// <summary>
        /// 转换成XML
        /// </summary>
        public override XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement element = base.ToXml(xmlDoc);
            element.SetAttribute("rowCount", RowCount.ToString());
            // Options go under one "optionxs" child so that FromXml can find them with the path
            // optionxs/option.
            var options = xmlDoc.CreateElement("optionxs");
            element.AppendChild(options);
            foreach (MultiChoiceDefine multiChoice in OptionsX)
            {
                options.AppendChild(multiChoice.ToXml(xmlDoc));
            }
            return element;
        }

        /// <summary>
        /// This topic type returns no control for any index pair.
        /// </summary>
        public override ICtrlBase GetCtrl(int idxOptX, int idxOptY)
        {
            return null;
        }

        #region 默认运算规则

        /// <summary>
        /// 建立默认统计规则
        /// </summary>
        public override StatiscalBase CreateDefaultRules(int survey ,string surveyCode, string guid)
        {
            // The rule takes the topic's Title, Id and TopicType and hides samples; survey,
            // surveyCode and guid are copied into it unchanged.
            var rule = new Choice { SurveyCode = surveyCode 
                                    , Guid = guid
                                    , Title = this.Title
                                    , Key = this.Id
                                    , SurveyId = survey
                                    , TopicType = TopicType
                , DisplaySamples = false
                                  };

            // Adds one OptionModel per option, keyed by the option Id and counted as a percentage,
            // in OptionsX order.
            for (int i = 0; i < OptionsX.Count; i++)
            {
                MultiChoiceDefine mcdefine = OptionsX[i];
                var option = new OptionModel
                { OptionKey = mcdefine.Id, Title = mcdefine.Title, Type = StataisType.Percentage };
                rule.Options.Add(option);
            }
            return rule;
        }

        #endregion

        /// <summary>
        /// 重设控件集合
        /// </summary>
        public override void ResetControlls(bool clearControlls)
        {
            // Rebuild path: every control is dropped and each option gets a new row from
            // DimValueCreater, overwriting any earlier BindingControl. For example, with no
            // controls left, three options get rows "1", "2" and "3", and if one of them allows
            // text, four controls are created.
            if (clearControlls)
            {
                //清空所有控件
                Controlls.ClearAll();

                //新建控件
                var Creater = new DimValueCreater(Controlls);
                foreach (MultiChoiceDefine multiChoiceDefine in this.OptionsX)
                {
                    string rowDim = Creater.NewRowDim();
                    multiChoiceDefine.BindingControl = rowDim;

                    //建立按钮
                    string radioDim = GetDim(rowDim, ColDimA);
                    AddDimension(radioDim, multiChoiceDefine.Title, CtrlType.ct_Radio);

                    //如果允许填空
                    if (multiChoiceDefine.AllowText)
                    {
                        //建立填空框
                        string textDim = GetDim(rowDim, ColDimB);
                        AddDimension(textDim, multiChoiceDefine.Title, CtrlType.ct_TextBox);
                    }
                }
            }
            else
            {
                //获取现有需要的控件
                var controlsHadded = new HashSet<string>();
                // Reconcile path: first collect the A dimension of every bound option, plus its B
                // dimension when text is allowed; these are the controls to keep.
                foreach (MultiChoiceDefine multiChoiceDefine in this.OptionsX)
                {
                    if (!string.IsNullOrEmpty(multiChoiceDefine.BindingControl))
                    {
                        string dim = GetDim(multiChoiceDefine.BindingControl, ColDimA);
                        if (!controlsHadded.Contains(dim))
                        {
                            controlsHadded.Add(dim);
                        }
                        if (multiChoiceDefine.AllowText)
                        {
                            dim = GetDim(multiChoiceDefine.BindingControl, ColDimB);
                            if (!controlsHadded.Contains(dim))
                            {
                                controlsHadded.Add(dim);
                            }
                        }
                    }
                }

                //清除无用控件
                var controlls = new System.Collections.Generic.List<ICtrlBase>(Controlls.GetAllOptions());
                // The controls are copied into a list before removing, so Controlls is not changed
                // while it is being enumerated. A control left over from a deleted option, or the
                // B text box of an option whose AllowText was switched off, is removed here.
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
                // The creater is built only after removal, so freed rows can be reused: with kept
                // rows "1" and "3" and no remaining control on row "2", a new unbound option gets
                // row "2".
                foreach (MultiChoiceDefine multiChoiceDefine in this.OptionsX)
                {
                    if (string.IsNullOrEmpty(multiChoiceDefine.BindingControl))
                    {
                        // Only options without a row get one; options that are already bound keep
                        // their row even if their controls were removed.
                        multiChoiceDefine.BindingControl = Creater.NewRowDim();
                    }
                }
                //增加控件
                foreach (MultiChoiceDefine mcdefine in this.OptionsX)
                {
                    // Existing controls get their title and type refreshed through
                    // UpdateDimension; missing ones, such as those of newly bound options, are
                    // added.
                    string dim = GetDim(mcdefine.BindingControl, ColDimA);
                    if (Controlls.ContainsKey(dim))
                    {
                        UpdateDimension(dim, mcdefine.Title, CtrlType.ct_Radio);
                    }
                    else
                    {
                        AddDimension(dim, mcdefine.Title, CtrlType.ct_Radio);
                    }
                    //如果允许填空
                    if (mcdefine.AllowText)
                    {
                        dim = GetDim(mcdefine.BindingControl, ColDimB);
                        //如果已经有这个控件
                        if (Controlls.ContainsKey(dim))
                        {
                            UpdateDimension(dim, mcdefine.Title, CtrlType.ct_TextBox);
                        }
                        else
                        {
                            //建立文本框
                            AddDimension(dim, mcdefine.Title, CtrlType.ct_TextBox);
                        }
                    }



                }
            }
        }

        #region 根据设计设置情况取维度

        /// <summary>
        /// 取A列的维度
        /// </summary>
        /// <param name="optionBase">系列</param>
        /// <returns>维度</returns>
        public string GetDimensionName(MultiChoiceDefine optionBase)
        {
            // Both overloads return an empty string for a null or unbound option rather than
            // throwing.
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl)) return string.Empty;
            string dim = GetDim(optionBase.BindingControl, ColDimA);
            return dim;
        }

        /// <summary>
        /// 取维度
        /// </summary>
        /// <param name="optionBase">系列</param>
        /// <param name="otherDim">后面传出其它维度</param>
        /// <returns>维度</returns>
        public string GetDimensionName(MultiChoiceDefine optionBase, out string otherDim)
        {
            // otherDim stays empty unless the option allows text, in which case it names the
            // B-column text box.
            otherDim = string.Empty;
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl)) return string.Empty;
            string dim = GetDim(optionBase.BindingControl, ColDimA);
            if (optionBase.AllowText)
                otherDim = GetDim(optionBase.BindingControl, ColDimB);
            return dim;
        }

        /// <summary>
        /// 取数据源
        /// </summary>
        /// <param name="optionBase">系列</param>
        /// <returns>数据源</returns>
        public int GetDataLinkId(MultiChoiceDefine optionBase)
        {
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl))
                return 0;
            string dim = GetDim(optionBase.BindingControl, ColDimA);
            // Returns the LinkId of the option's radio button, or 0 when the option is unbound or
            // the control is absent.
            ICtrlBase ictrl = Controlls[dim];
            if (ictrl != null)
                return ictrl.LinkId;
            return 0;
        }

        /// <summary>
        /// 取数据源
        /// </summary>
        /// <param name="optionBase">系列</param>
        /// <param name="otherDataLink">其它数据源</param>
        /// <returns>数据源</returns>
        public int GetDataLinkId(MultiChoiceDefine optionBase, out int otherDataLink)
        {
            otherDataLink = 0;
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl))
                return 0;
            string dim = GetDim(optionBase.BindingControl, ColDimA);
            ICtrlBase ictrl = Controlls[dim];
            
            // The B control is looked up only for options that allow text; otherwise otherDataLink
            // stays 0.
            if (optionBase.AllowText)
            {
                string dimOther = GetDim(optionBase.BindingControl, ColDimB);
                ICtrlBase ictrlOther = Controlls[dimOther];
                otherDataLink = ictrlOther == null ? 0 : ictrlOther.LinkId;
            }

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
            // base.CopyTopic must return a SingleChoice for this cast to succeed.
            ITopicBase itopic = base.CopyTopic();
            var other = (SingleChoice)itopic;
            other.RowCount = this.RowCount;
            foreach (MultiChoiceDefine multiChoiceDefine in this.OptionsX)
            {
                // CopyOption does not carry BindingControl, so the copied options start unbound.
                TopicOptionBase option = multiChoiceDefine.CopyOption();
                MultiChoiceDefine optionOther = (MultiChoiceDefine)option;
                other.OptionsX.Add(optionOther);
            }
            // Rebuilds the copy's controls from scratch, giving each copied option a new row.
            other.ResetControlls(true);
            return other;
        }
    }
}
