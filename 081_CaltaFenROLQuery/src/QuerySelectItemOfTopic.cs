using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Statistical;
using CaltaFen.ROL.Survey.Topic;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// A select item taken from a survey: either a field of the survey (IsField) or one of its
    /// topics (TopicId, TopicType).
    /// </summary>
    [Serializable]
    public class QuerySelectItemOfTopic : QuerySelectItem
    {
        public QuerySelectItemOfTopic()
        {
        }

        public QuerySelectItemOfTopic(string guid)
            : base(guid)
        {
        }

        public bool IsField { get; set; }

        public int SurveyId { get; set; }

        public int TopicId { get; set; }

        public int TopicType { get; set; }

        public string ParentCode { get; set; }

        /// <summary>
        /// The survey header of the columns this item gives: one top cell with the item's title.
        /// A field, or any item of a max-detail query (one answer per respondent), is that one
        /// column. A topic's statistics hang under it as its rule asks (no rule given: the topic's
        /// default rules): the options of a choice, each option's ranks for an order topic, the
        /// blanks of a fill-in topic, and under an item the kinds of statistic when it has more
        /// than one. PosX counts leaf columns from 1 and PosY header rows from 1; depth is the
        /// number of header rows. A topic with no statistics gives null (depth 0).
        /// </summary>
        public List<HeadCellInfo> GetHeadCells(int taskId, IContext context, bool isMaxDetail, StatiscalBase rule, out int depth)
        {
            HeadCellInfo head = NewHeadCell(null, Title, Code, HeadCellEnum.Default);
            if (!IsField && !isMaxDetail)
            {
                if (rule == null)
                {
                    ITopicBase topic = FindTopic();
                    rule = topic == null ? null : topic.CreateDefaultRules(SurveyId, ParentCode, Guid);
                }
                if (rule == null)
                {
                    depth = 0;
                    return null;
                }
                AddStatisticCells(head, rule);
            }
            int leafCount = 0;
            depth = PlaceHeadCell(head, 1, ref leafCount);
            return new List<HeadCellInfo> { head };
        }

        private ITopicBase FindTopic()
        {
            SurveyBase survey = SurveyService.GetRunTimeCtrl().QuerySurvey(SurveyId);
            return survey == null ? null : survey.Topics.QueryTopicById(TopicId);
        }

        private void AddStatisticCells(HeadCellInfo head, StatiscalBase rule)
        {
            if (rule is Choice)
            {
                foreach (OptionModel option in ((Choice)rule).Options)
                {
                    AddTypeCells(NewHeadCell(head, option.Title, option.OptionKey, HeadCellEnum.Default), option.Type);
                }
            }
            else if (rule is Text)
            {
                Text text = (Text)rule;
                if (text.Keys != null && text.Keys.Count > 0)
                {
                    foreach (KeyModel key in text.Keys)
                    {
                        AddTypeCells(NewHeadCell(head, key.Description, key.Key, HeadCellEnum.Default), key.Type);
                    }
                }
                else
                {
                    // value chosen here: the two columns Text's own comment names (独立作答数，总体样例占比)
                    NewHeadCell(head, "独立作答数", null, HeadCellEnum.Default);
                    NewHeadCell(head, "总体样例占比", null, HeadCellEnum.Percent);
                }
            }
            else if (rule is Sort)
            {
                IChoice topic = FindTopic() as IChoice;
                if (topic == null)
                {
                    return;
                }
                // value chosen here: a display count of 0 shows every rank, one per option.
                int rankCount = ((Sort)rule).DisplayCount > 0 ? ((Sort)rule).DisplayCount : topic.OptionsX.Count;
                foreach (MultiChoiceDefine option in topic.OptionsX)
                {
                    HeadCellInfo optionCell = NewHeadCell(head, option.Title, option.Id, HeadCellEnum.Default);
                    for (int rank = 1; rank <= rankCount; rank++)
                    {
                        // value chosen here: rank caption "第N名" (ComputedProperty's 名次)
                        NewHeadCell(optionCell, "第" + rank + "名", rank.ToString(), HeadCellEnum.Default);
                    }
                }
            }
            else if (rule is StatiscalFillBlanks)
            {
                foreach (KeyValuePair<string, IDigtalBase> blank in ((StatiscalFillBlanks)rule).FillBlanksOptions)
                {
                    HeadCellInfo blankCell = NewHeadCell(head, blank.Value.Title, blank.Key, HeadCellEnum.Default);
                    DigitalOption digital = blank.Value as DigitalOption;
                    if (digital != null && digital.Type == DigitalDisplaytype.All)
                    {
                        // value chosen here: captions 平均值 / 合计 (StatMode's and FieldGatherType's names)
                        NewHeadCell(blankCell, "平均值", null, HeadCellEnum.Default);
                        NewHeadCell(blankCell, "合计", null, HeadCellEnum.Default);
                    }
                }
            }
        }

        /// <summary>
        /// One kind of statistic: the item's own cell shows it; several: one cell each under it.
        /// </summary>
        private static void AddTypeCells(HeadCellInfo cell, StataisType type)
        {
            if (type == StataisType.None)
            {
                type = StataisType.Default;
            }
            // value chosen here: captions 频数 (StataisType's comment), 百分比, 分数
            List<KeyValuePair<string, HeadCellEnum>> kinds = new List<KeyValuePair<string, HeadCellEnum>>();
            if ((type & StataisType.Frequency) != 0) kinds.Add(new KeyValuePair<string, HeadCellEnum>("频数", HeadCellEnum.Default));
            if ((type & StataisType.Percentage) != 0) kinds.Add(new KeyValuePair<string, HeadCellEnum>("百分比", HeadCellEnum.Percent));
            if ((type & StataisType.Score) != 0) kinds.Add(new KeyValuePair<string, HeadCellEnum>("分数", HeadCellEnum.Default));
            if (kinds.Count == 1)
            {
                cell.ShowType = kinds[0].Value;
                return;
            }
            foreach (KeyValuePair<string, HeadCellEnum> kind in kinds)
            {
                NewHeadCell(cell, kind.Key, null, kind.Value);
            }
        }

        private static HeadCellInfo NewHeadCell(HeadCellInfo parent, string title, string code, HeadCellEnum showType)
        {
            HeadCellInfo cell = new HeadCellInfo { Title = title, Name = title, Code = code, ShowType = showType, ParentCell = parent, Childs = new List<HeadCellInfo>() };
            if (parent != null)
            {
                parent.Childs.Add(cell);
            }
            return cell;
        }

        /// <summary>
        /// Numbers the cell and those under it from the next free leaf column; returns the depth.
        /// </summary>
        private static int PlaceHeadCell(HeadCellInfo cell, int level, ref int leafCount)
        {
            cell.PosY = level;
            cell.PosX = leafCount + 1;
            int depth = level;
            if (cell.Childs.Count == 0)
            {
                leafCount++;
            }
            foreach (HeadCellInfo child in cell.Childs)
            {
                depth = Math.Max(depth, PlaceHeadCell(child, level + 1, ref leafCount));
            }
            cell.XSpan = leafCount - cell.PosX + 1;
            return depth;
        }
    }
}
