using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using AxJQGridViewControl;
using CaltaFen.ROL.CS.DataInput;
using JQGridViewControl;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The data-entry client's comment window (part 041 AnnotationForm) over the grid stand-in
    /// (Mono's AxHost hosts no control, so the form's AxJQGridView is handed the stand-in as its
    /// control): one row per form with its saved comment, 同步所有 copies the first comment to
    /// every form, and the per-form comments are read back by form id.
    /// </summary>
    public class ClientDataInputRound6Tests
    {
        private static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        [Fact]
        public void CommentWindowCopiesTheFirstCommentToEveryForm()
        {
            using (var form = new AnnotationForm())
            {
                // The form makes its grid when the per-form tab is first opened; here it is made
                // as that handler does, with the stand-in as its control.
                var grid = new AxJQGridView();
                typeof(AxJQGridView).GetField("ocx", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(grid, new JQGridViewStandIn());
                typeof(AnnotationForm).GetField("axJQGridView", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, grid);
                form.Commets = new Dictionary<int, string> { { 7, "已核对" }, { 9, "待补充" } };

                form.SetInformationToWindow(new Dictionary<int, string> { { 7, "资产负债表" }, { 8, "利润表" }, { 9, "现金流量表" } });
                Assert.Equal("利润表", grid.GridData.GetCell(1, 3).CellData);
                Assert.Equal(new Dictionary<int, string> { { 7, "已核对" }, { 9, "待补充" } }, Call(form, "GetEachContext"));

                Field<CheckBox>(form, "chksynAll").Checked = true;
                Assert.Equal(new Dictionary<int, string> { { 7, "已核对" }, { 8, "已核对" }, { 9, "已核对" } }, Call(form, "GetEachContext"));
                Assert.False(grid.GridData.GetCell(2, 4).CanModify);
            }
        }
    }
}
