/*
 * Models a topic whose answer area is a number of identical entries: EnumerateCount controls of
 * type CtrlType, each titled with the topic's Title and placed at column "A" of its own row
 * dimension. The count and control type round-trip through XML as integer attributes, and
 * statistics default to a Choice rule. CopyTopic copies both settings before rebuilding the
 * controls from scratch.
 */
using System.Linq;
using System.Xml;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Statistical;

namespace CaltaFen.ROL.Survey.Topic
{
    public class Enumerate : TopicBase
    {
        private const string ColDim = "A";


        /// <summary>
        /// 枚举个数
        /// </summary>
        public int EnumerateCount { get; set; }
        public CtrlType CtrlType { get; set; }
        /// <summary>
        /// 枚举
        /// </summary>
        public Enumerate()
        {
            TopicType = TopicType.Enumerate;
        }

        public override void FromXml(XmlElement node)
        {
            base.FromXml(node);
            // Both attributes are required; a missing or non-numeric value makes int.Parse throw.
            EnumerateCount = int.Parse(node.GetAttribute("enumCount"));
            CtrlType = (CtrlType)int.Parse(node.GetAttribute("ctrlType"));
        }

        public override XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement ele = base.ToXml(xmlDoc);
            ele.SetAttribute("enumCount", EnumerateCount.ToString());
            ele.SetAttribute("ctrlType", ((int)CtrlType).ToString());
            return ele;
        }

        /// <summary>
        /// Returns a Choice rule filled only with the identifying fields shown; no per-entry data
        /// is added here.
        /// </summary>
        public override StatiscalBase CreateDefaultRules(int survey, string surveyCode, string guid)
        {
            var item = new Choice
            {
                SurveyCode = surveyCode,
                Guid = guid,
                Title = Title,
                Key = Id,
                SurveyId = survey,
                TopicType = TopicType
            };
            return item;
        }

        /// <summary>
        /// With clearControlls true, every control is dropped and EnumerateCount new row dimensions
        /// are drawn. Otherwise only the count is reconciled. When it shrank, controls outside the
        /// first EnumerateCount dimensions produced by a fresh DimValueCreater are removed. When it
        /// grew, new rows are appended: 2 existing controls and a count of 5 add 3. An equal count
        /// changes nothing, so titles and control types are not refreshed.
        /// </summary>
        public override void ResetControlls(bool clearControlls)
        {
            if (clearControlls)
            {
                Controlls.ClearAll();
                var creater = new DimValueCreater(Controlls);
                for (int i = 0; i < EnumerateCount; i++)
                {
                    string rowDim = creater.NewRowDim();
                    string dim = GetDim(rowDim, "A");
                    AddDimension(dim, Title, CtrlType);
                }
            }
            else
            {
                int oldCount = Controlls.Count();
                if (EnumerateCount < oldCount)
                {
                    var creater = new DimValueCreater(null);
                    var newHashSet = new System.Collections.Generic.HashSet<string>();
                    for (int i = 0; i < EnumerateCount; i++)
                    {
                        string rowDim = creater.NewRowDim();
                        string dim = GetDim(rowDim, "A");
                        if (!newHashSet.Contains(dim))
                        {
                            newHashSet.Add(dim);
                        }
                    }
                    var oldlist = new System.Collections.Generic.List<ICtrlBase>(Controlls.GetAllOptions());
                    // Iterates a snapshot from the end so removing from Controlls does not disturb
                    // the loop.
                    for (int i = oldlist.Count - 1; i >= 0; i--)
                    {
                        var ctrl = oldlist[i];
                        if (!newHashSet.Contains(ctrl.Dimension))
                        {
                            Controlls.Remove(ctrl.Dimension);
                        }

                    }
                }
                else if (EnumerateCount > oldCount)
                {
                    var creater = new DimValueCreater(Controlls);
                    for (int i = oldCount; i < EnumerateCount; i++)
                    {
                        string rowDim = creater.NewRowDim();
                        string dim = GetDim(rowDim, "A");
                        AddDimension(dim, Title, CtrlType);
                    }
                }
            }
        }

        public override TopicBase CopyTopic()
        {
            var topic = base.CopyTopic();
            var enumerater = (Enumerate)topic;
            enumerater.CtrlType = CtrlType;
            enumerater.EnumerateCount = EnumerateCount;
            enumerater.ResetControlls(true);
            return enumerater;
        }

    }
}
