/*
 * Drives the query client's row-sort dialog through reflection. A block's Tag holds an
 * ExtendSetting dictionary, and a field drag carries two select items. The test calls OnLoad,
 * checks the ranking text box, presses OK, and compares the dictionary written back with the
 * original. The handlers must run in that order, because the text box is read only after OnLoad
 * has run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using CaltaFen.ROL.Client.Query.QuerySetting;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Common;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The query client's row/column numbering dialog (part 036): a block's saved numbering and
    /// ranking settings are shown (the ranking string as indicator titles with their direction)
    /// and OK writes them back to the block's Tag unchanged.
    /// </summary>
    public class ClientQueryTests
    {
        /// <summary>
        /// Invokes a non-public instance method by name. A missing name makes GetMethod return
        /// null, which surfaces as a NullReferenceException rather than a failed assertion.
        /// </summary>
        private static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        /// <summary>
        /// Reads a private instance field and casts it to T. A missing field gives a
        /// NullReferenceException, and a wrong T gives an InvalidCastException.
        /// </summary>
        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        [Fact]
        public void RowSortFormShowsTheSavedSettingsAndWritesThemBack()
        {
            // SortNoFlag holds code/direction pairs separated by semicolons, with + or - marking
            // the direction. A01 and B02 match the select item codes below, so the dialog can show
            // their titles.
            var settings = new Dictionary<string, object>
            {
                { "UseRowNum", 1 }, { "RowName", "行次" }, { "RowPosition", "1" }, { "RowStart", "1" }, { "RowDistance", "1" }, { "RowStyle", "第{0}行" }, { "RowNumHasSum", 0 },
                { "UseColNum", 0 }, { "ColName", "栏次" }, { "ColPosition", "2" }, { "ColStart", "3" }, { "ColDistance", "2" }, { "ColStyle", "({0})" }, { "ColNumHasSum", 1 },
                { "UseSortNo", 1 }, { "SortNoName", "排名" }, { "SortNoFlag", "A01+;B02-" }, { "SortNoType", "2" }
            };
            var block = new QueryBlockItem
            {
                Tag = new Dictionary<string, object> { { "ExtendSetting", settings } },
                QueryDrags = new[]
                {
                    new QueryDragDefine
                    {
                        DragType = QueryDragType.Field,
                        SelectItems = new[] { new QuerySelectItem { Code = "A01", Title = "收入" }, new QuerySelectItem { Code = "B02", Title = "利润" } }
                    }
                }
            };

            using (var form = new RowSortForm { CurrentBlockItem = block })
            {
                Call(form, "OnLoad", EventArgs.Empty);
                // A01+ becomes the title of A01 with ascending, and B02- becomes the title of B02
                // with descending. Every entry ends in a semicolon, the last one included.
                Assert.Equal("收入-升序;利润-降序;", Field<TextBox>(form, "textBoxSortSet").Text);

                Call(form, "buttonOK_Click", form, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            // Assert.Equal compares the dictionaries entry by entry, so every key must come back
            // with an equal value of the same type. The int flags must stay ints and the position
            // strings must stay strings.
            var written = (Dictionary<string, object>)((Dictionary<string, object>)block.Tag)["ExtendSetting"];
            Assert.Equal(settings, written);
        }
    }
}
