/*
 * Models a fill-in-the-blank topic with one input control per entry in OptionsX. Each entry
 * chooses its own control type and is bound, through BindingControl, to a row dimension whose
 * control sits at column "A". The title and entries are stored in XML under optionxs/option, and
 * the statistics default is one average-type numeric option per entry, keyed by entry Id. The
 * lookup methods map an entry to its control's dimension or link id. ResetControlls keeps bindings
 * and controls in step, and CopyTopic relies on it to give copied entries fresh bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CaltaFen.JavaLib.Collection;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Statistical;

namespace CaltaFen.ROL.Survey.Topic
{
    public class FillBlanks : TopicBase, IAnalysisTopic
    {

        #region 常数

        private const string ColDim = "A";

        #endregion 常数


        /// <summary>
        /// 最后一次选择
        /// </summary>
        public CtrlType LastSelect { get; set; }

        public List<TopicOptionBaseEx> OptionsX { get; set; }

        public FillBlanks()
        {
            OptionsX = new List<TopicOptionBaseEx>();
            TopicType = TopicType.FillBlanks;
        }

        /// <summary>
        /// Returns the same fixed name whatever type is passed.
        /// </summary>
        protected override string GetTopicName(TopicType type)
        {
            return "填空题";
        }

        public override void FromXml(XmlElement xmlElement)
        {
            // Parsed entries are appended to OptionsX, and Title is read again from the element's
            // own Title attribute.
            base.FromXml(xmlElement);
            Title = xmlElement.GetAttribute("Title");
            var xNodeList = xmlElement.SelectNodes("optionxs/option");
            if (xNodeList != null)
                foreach (XmlNode node in xNodeList)
                {
                    var option = new TopicOptionBaseEx();
                    option.FromXml((XmlElement)node);
                    OptionsX.Add(option);
                }
        }

        public override StatiscalBase CreateDefaultRules(int survey, string surveyCode, string guid)
        {
            var statiscalFillBlanks = new StatiscalFillBlanks
            {
                SurveyCode = surveyCode,
                Guid = guid,
                Title = Title,
                Key = Id,
                SurveyId = survey,
                TopicType = TopicType
            };
            var options = new Dictionary<string, IDigtalBase>();
            for (int i = 0; i < OptionsX.Count; i++)
            {
                TopicOptionBaseEx option = OptionsX[i];
                var item = new DigitalOption()
                {
                    Title = option.Title,
                    Type = DigitalDisplaytype.Average,
                    Durations = new List<DurationModel>()
                };
                // Keys are entry Ids, so two entries sharing an Id make Dictionary.Add throw
                // ArgumentException.
                options.Add(option.Id, item);
            }
            statiscalFillBlanks.FillBlanksOptions = options;
            return statiscalFillBlanks;
        }

        public override XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement ele = base.ToXml(xmlDoc);
            ele.SetAttribute("Title", Title);

            XmlElement xEle = xmlDoc.CreateElement("optionxs");
            ele.AppendChild(xEle);
            foreach (TopicOptionBaseEx option in OptionsX)
            {
                xEle.AppendChild(option.ToXml(xmlDoc));
            }
            return ele;
        }

        /// <summary>
        /// With true, every control is cleared and each entry, in list order, is bound to a new row
        /// dimension. With false, the method reconciles. Controls whose dimension matches no bound
        /// entry are removed. Unbound entries then get a new row dimension from a creator built
        /// over the remaining controls. Finally each entry's control is updated with its current
        /// title and type, or added if absent. For example, with two bound entries and one new
        /// entry, any other control is dropped, the two are updated and the new entry gets a third
        /// row.
        /// </summary>
        public override void ResetControlls(bool clearControlls)
        {
            if (clearControlls)
            {
                Controlls.ClearAll();
                var creater = new DimValueCreater(Controlls);
                foreach (TopicOptionBaseEx optionX in OptionsX)
                {
                    string rowDim = creater.NewRowDim();
                    optionX.BindingControl = rowDim;
                    string dim = GetDim(rowDim, "A");
                    AddDimension(dim, optionX.Title, optionX.CtrlType);
                }
            }
            else
            {
                //遍历获取控件Dimension
                var dimHashSet = new HashSet<string>();
                foreach (TopicOptionBaseEx optionX in OptionsX)
                {

                    if (!string.IsNullOrEmpty(optionX.BindingControl))
                    {
                        string dim = GetDim(optionX.BindingControl, "A");
                        if (!dimHashSet.Contains(dim))
                            dimHashSet.Add(dim);
                    }
                }

                //删除控件
                List<ICtrlBase> controlls = new List<ICtrlBase>(Controlls.GetAllOptions());
                // Walks a snapshot backwards so removals from Controlls cannot affect the
                // iteration.
                for (int i = controlls.Count - 1; i >= 0; i--)
                {
                    ICtrlBase one = controlls[i];
                    if (!dimHashSet.Contains(one.Dimension))
                    {
                        Controlls.Remove(one.Dimension);
                    }
                }

                //新增控件
                var creater = new DimValueCreater(Controlls);
                foreach (TopicOptionBaseEx option in OptionsX)
                {
                    if (string.IsNullOrEmpty(option.BindingControl))
                    {
                        option.BindingControl = creater.NewRowDim();
                    }
                }

                //更新控件属性和增加控件
                foreach (TopicOptionBaseEx option in OptionsX)
                {
                    string dim = GetDim(option.BindingControl, "A");
                    if (Controlls.ContainsKey(dim))
                    {
                        UpdateDimension(dim, option.Title, option.CtrlType);
                    }
                    else
                    {
                        AddDimension(dim, option.Title, option.CtrlType);
                    }
                }


            }
        }

        /// <summary>
        /// Returns an empty string for a null entry or one not yet bound; otherwise returns the
        /// dimension of its column "A" control, without checking that the control exists.
        /// </summary>
        public string GetDimensionName(TopicOptionBaseEx optionBase)
        {
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl))
            {
                return string.Empty;
            }
            string dim = GetDim(optionBase.BindingControl, "A");
            return dim;
        }

        /// <summary>
        /// Returns 0 for a null or unbound entry, or when the control lookup yields null; otherwise
        /// returns the link id stored on that control.
        /// </summary>
        public int GetDataLinkId(TopicOptionBaseEx optionBase)
        {
            if (optionBase == null || string.IsNullOrEmpty(optionBase.BindingControl))
            {
                return 0;
            }

            string dim = GetDim(optionBase.BindingControl, "A");
            var one = Controlls[dim];
            if (one != null)
                return one.LinkId;
            return 0;
        }

        /// <summary>
        /// Copied entries get new Ids and no binding from CopyOption, so rebuilding with true
        /// assigns fresh row dimensions and controls to the copy.
        /// </summary>
        public override TopicBase CopyTopic()
        {
            var topic = base.CopyTopic();
            var fillBlanks = (FillBlanks)topic;
            foreach (TopicOptionBaseEx topicOption in OptionsX)
            {
                var option = topicOption.CopyOption();
                TopicOptionBaseEx xoption;
                xoption = (TopicOptionBaseEx)option;
                fillBlanks.OptionsX.Add(xoption);
            }
            fillBlanks.ResetControlls(true);
            return fillBlanks;
        }
    }
}
