/*
 * Tests survey query grids and question numbering. SurveyBlock builds a block with a row drag of
 * three field items and a column drag holding one topic item, plus statistics rules keyed by topic
 * guid. The head test fills a small grid and lets FixGridDataForSurvey lay topic, option and
 * statistic-kind headers over it. The copy test swaps SurveyService's static runtime topic
 * controller for a proxy that hands out ids, and puts the old one back in finally.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DataAccess.Common;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Controllers;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Statistical;
using CaltaFen.ROL.UI.QueryPanel.Common;
using com.miletra.grid;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Survey query grids (095 SurveyGridCommon): the header a topic's statistics rule gives is
    /// laid over the grid's column head; a topic drag of plain items makes no survey block.
    /// Survey questions (086 TopicCollection): a copied question is numbered in its place.
    /// </summary>
    public class SurveyQueryGridTests
    {
        /// <summary>
        /// The rules dictionary is keyed by the topic's guid, which must match the guid of the
        /// topic item for the rule to be found.
        /// </summary>
        private static QueryBlock SurveyBlock(QuerySelectItem topicItem, Dictionary<string, StatiscalBase> rules)
        {
            var fields = new QueryDragDefine { Id = 1, DragType = QueryDragType.Field, LayoutType = QueryLayoutType.lyt_Row };
            fields.SelectItems = new[]
            {
                new QuerySelectItem { Code = "101", Title = "c1", Selected = true },
                new QuerySelectItem { Code = "102", Title = "c2", Selected = true },
                new QuerySelectItem { Code = "103", Title = "c3", Selected = true },
            };
            var topics = new QueryDragDefine { Id = 2, DragType = QueryDragType.Topic, LayoutType = QueryLayoutType.lyt_Col };
            topics.SelectItems = new[] { topicItem };
            return new QueryBlock { QueryDrags = new List<QueryDragDefine> { fields, topics }, TopicRules = rules };
        }

        [Fact]
        public void SurveyGridHeadIsTopicOverOptionsOverStatisticKinds()
        {
            // "t1" is the guid that ties this item to the rule below and to the dictionary key.
            var item = new QuerySelectItemOfTopic("t1") { Title = "满意度", TaskId = 1, TopicId = 5, SurveyId = 3 };
            var rule = new Choice { Guid = "t1", Title = "满意度" };
            // Each flag set on an option gives it one statistic column. Here Frequency|Percentage
            // gives 2 and Percentage alone gives 1, so the topic spans 2 + 1 = 3, as asserted
            // below.
            rule.Options.Add(new OptionModel { Title = "满意", OptionKey = "A", Type = StataisType.Frequency | StataisType.Percentage });
            rule.Options.Add(new OptionModel { Title = "不满意", OptionKey = "B", Type = StataisType.Percentage });
            QueryBlock block = SurveyBlock(item, new Dictionary<string, StatiscalBase> { { "t1", rule } });
            Assert.True(SurveyGridCommon.IsSurveyQueryBlock(block, null));

            var grid = new GridData(5, 4);
            grid.setCellData(2, 1, "满意度");
            grid.setCellData(2, 2, "12");
            SurveyGridCommon.FixGridDataForSurvey(false, new QueryAccess(null, block, new[] { 1 }), grid, null);

            // Two header rows (options, then statistic kinds) are inserted under the topic title.
            // That is why the value "12" moves from (2, 2) to (2, 4).
            Assert.Equal(6, grid.RowCount);
            Assert.Equal("满意度", grid.getCellData(2, 1));
            Assert.Equal(3, grid.getCell(2, 1).ColSpan);
            Assert.Equal("满意", grid.getCellData(2, 2));
            Assert.Equal(2, grid.getCell(2, 2).ColSpan);
            Assert.Equal("频数", grid.getCellData(2, 3));
            Assert.Equal("百分比", grid.getCellData(3, 3));
            Assert.Equal("不满意", grid.getCellData(4, 2));
            // An option with a single statistic kind spans both header rows instead of showing a
            // kind label.
            Assert.Equal(2, grid.getCell(4, 2).RowSpan);
            Assert.Equal("12", grid.getCellData(2, 4));
        }

        [Fact]
        public void TopicDragOfPlainItemsIsNoSurveyBlock()
        {
            // A topic drag whose item is a plain QuerySelectItem, with no rules, makes no survey
            // block.
            QueryBlock block = SurveyBlock(new QuerySelectItem { Code = "9", Title = "x" }, null);
            Assert.False(SurveyGridCommon.IsSurveyQueryBlock(block, null));
        }

        /// <summary>Hands out topic ids in place of the runtime topic table's sequence.</summary>
        private class TopicIds : RealProxy
        {
            /// <summary>
            /// Pre-incremented in Invoke, so the first id handed out is 101.
            /// </summary>
            private int _next = 100;
            public TopicIds() : base(typeof(IRunTimeTopicDataCtrl)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Any call other than GetNextTopicId throws, so the test fails if TopicCollection
                // uses other members of the controller.
                if (call.MethodName != "GetNextTopicId")
                    throw new NotSupportedException(call.MethodName);
                // Returns the new id with no out arguments.
                return new ReturnMessage(++_next, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void CopiedQuestion_IsNumberedAfterItsSource_AndTheNextQuestionKeepsItsSubQuestion()
        {
            // The field is private and static, so the old value is kept and put back in finally
            // for the other tests.
            FieldInfo ctrl = typeof(SurveyService).GetField("_runTimeTopicDataCtrl", BindingFlags.NonPublic | BindingFlags.Static);
            object before = ctrl.GetValue(null);
            ctrl.SetValue(null, new TopicIds().GetTransparentProxy());
            try
            {
                var topics = new TopicCollection();
                ITopicBase first = topics.AppendTopic(topics.CreateTopic(TopicType.SingleText));
                ITopicBase second = topics.AppendTopic(topics.CreateTopic(TopicType.SingleText));
                ITopicBase sub = topics.AppendTopic(topics.CreateTopic(TopicType.SingleText));
                // Makes the third question a child of the second, numbered under it.
                topics.LevelDown(sub.Id);
                Assert.Equal("2.1", sub.TopicNO);

                // The copy is placed right after its source, so the later questions move up one
                // number: the second becomes 3 and its child 3.1.
                ITopicBase copy = topics.CopyTopic(first.Id);

                Assert.Equal(new[] { first.Id, copy.Id, second.Id, sub.Id }, topics.QueryAllTopic().ConvertAll(t => t.Id).ToArray());
                Assert.Equal(new[] { "1", "2", "3", "3.1" }, topics.QueryAllTopic().ConvertAll(t => t.TopicNO).ToArray());
            }
            finally
            {
                ctrl.SetValue(null, before);
            }
        }
    }
}
