/*
 * Tests open WinForms dialogs on a dedicated STA thread through RunUi and operate them with
 * DriveDialog. DriveDialog polls from a timer for the open dialog of a given type and acts on it
 * while the modal loop runs. All walks the control tree depth-first, so controls are found by
 * type, caption or name whatever their nesting. The tests cover the extraction scheme dialog's
 * chosen scheme and period range, and the static period-to-dates conversion. They also cover the
 * go-to-line dialog's result on OK and on Cancel, and replace-all on a grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AxJQGridViewControl;
using CaltaFen.GridViewComm;
using CaltaFen.ROL.CS.CWExtraction;
using CaltaFen.ROL.Definitions;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 040 financial extraction (scheme and period choice) and 012's go-to-line, under xvfb.
    /// </summary>
    public class ExtractionAndGoToLineDialogTests
    {
        /// <summary>
        /// Runs action on a new STA thread and waits up to 20 seconds. Any exception it threw,
        /// failed assertions included, is rethrown wrapped on the calling thread.
        /// </summary>
        internal static void RunUi(Action action)
        {
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(20000), "UI thread hung");
            if (error != null)
            {
                throw new Exception("UI thread failed", error);
            }
        }

        /// <summary>
        /// Opens the modal dialog of type T that showDialog shows, lets act work on it, and
        /// returns what showDialog returned.
        /// </summary>
        private static TResult DriveDialog<T, TResult>(Func<TResult> showDialog, Action<T> act) where T : Form
        {
            // A WinForms timer ticks on the thread that starts it, so the tick runs inside
            // showDialog's modal loop and polls every 10 ms until the dialog is visible.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 10 };
            timer.Tick += (s, e) =>
            {
                T dlg = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dlg != null && dlg.Visible)
                {
                    // The timer is stopped before act, so act runs only once for this dialog.
                    timer.Stop();
                    act(dlg);
                }
            };
            timer.Start();
            try
            {
                // showDialog returns only when the dialog closes, so act must close it (OK, Cancel
                // or Close) or RunUi's timeout fails the test.
                return showDialog();
            }
            finally
            {
                // The timer is stopped and disposed even when showDialog throws.
                timer.Stop();
                timer.Dispose();
            }
        }

        /// <summary>
        /// Pre-order: each control is yielded before its children, which keeps the order the combo
        /// indexes below rely on.
        /// </summary>
        private static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                {
                    yield return d;
                }
            }
        }

        [Fact]
        public void ExtractionSchemeDialogTakesDateRangeOfChangedPeriods()
        {
            // 040: the scheme dialog as FormulaSchemeControl opens it (FormulaScheme in
            // SelFormulaScheme); changed periods March..May 2024 give the range 03-01..05-31.
            FormulaSchemeDefine chosen = null;
            string start = null, end = null, startDate = null, endDate = null;
            bool changed = false;
            RunUi(() =>
            {
                SelFormulaScheme f = new SelFormulaScheme();
                FormulaScheme fuc = new FormulaScheme();
                FormulaSchemeDefine scheme1 = new FormulaSchemeDefine() { ID = 11, Title = "取数一" };
                FormulaSchemeDefine scheme2 = new FormulaSchemeDefine() { ID = 12, Title = "取数二" };
                fuc.FormulaSchemeListMember = new List<FormulaSchemeDefine>() { scheme1, scheme2 };
                Dictionary<string, string> periods = new Dictionary<string, string>()
                {
                    { "2024M0003", "2024年3月" }, { "2024M0004", "2024年4月" }, { "2024M0005", "2024年5月" }
                };
                // The same dictionary feeds both start and end, so both lists offer these three
                // periods.
                fuc.StartPeriods = periods;
                fuc.EndPeriods = periods;
                fuc.Dock = DockStyle.Fill;
                f.Controls.Add(fuc);
                DialogResult result = DriveDialog<SelFormulaScheme, DialogResult>(() => f.ShowDialog(), dlg =>
                {
                    // In tree order, index 1 of the first combo gives scheme ID 12, asserted
                    // below, and index 2 of the third combo picks 2024M0005 as the end.
                    ComboBox[] combos = All(dlg).OfType<ComboBox>().ToArray();
                    combos[0].SelectedIndex = 1;
                    // Ticking the box whose caption contains 会计期 is what makes IsChangePeriod
                    // true.
                    All(dlg).OfType<CheckBox>().Single(c => c.Text.Contains("会计期")).Checked = true;
                    combos[2].SelectedIndex = 2;
                    All(dlg).OfType<Button>().Single(b => b.Text == "确定").PerformClick();
                });
                Assert.Equal(DialogResult.OK, result);
                chosen = fuc.FormulaSchemeDefine;
                changed = fuc.IsChangePeriod;
                start = fuc.StartPeriod;
                end = fuc.EndPeriod;
                startDate = fuc.StartDateTime;
                endDate = fuc.EndDateTime;
            });
            Assert.Equal(12, chosen.ID);
            Assert.True(changed);
            Assert.Equal("2024M0003", start);
            Assert.Equal("2024M0005", end);
            // March through May 2024 gives the first day of March to the last day of May.
            Assert.Equal("2024-03-01", startDate);
            Assert.Equal("2024-05-31", endDate);
        }

        [Fact]
        public void ExtractionRangeOfJanuaryStartsInItsOwnYear()
        {
            // The range begins the day after the prior period's end: for January the prior period
            // is December of the year before, so the range must still start on 1 January.
            Assert.Equal("2024-01-01,2024-01-31", FormulaSchemeControl.GetPeriodBeginEndDay("2024M0001"));
            // 2024 is a leap year, so February ends on the 29th.
            Assert.Equal("2024-02-01,2024-02-29", FormulaSchemeControl.GetPeriodBeginEndDay("2024M0002"));
            // Period S0002 spans three months, from 1 April to 30 June.
            Assert.Equal("2024-04-01,2024-06-30", FormulaSchemeControl.GetPeriodBeginEndDay("2024S0002"));
        }

        [Fact]
        public void GoToLineGivesTypedLineAndCurrentRowOnCancel()
        {
            // 012: GridViewConFun.ShowGoToLineDlg, typed 20 of 50 lines -> 20; cancelled -> the
            // current row.
            int typed = 0, cancelled = 0;
            RunUi(() =>
            {
                // ShowGoToLineDlg(50, 7) means 50 lines with current row 7; typing 20 and pressing
                // OK returns 20.
                typed = DriveDialog<GoToLineDlg, int>(() => GridViewConFun.ShowGoToLineDlg(50, 7), dlg =>
                {
                    All(dlg).OfType<NumericUpDown>().Single().Value = 20;
                    All(dlg).OfType<Button>().Single(b => b.Text == "确定").PerformClick();
                });
                // Cancel returns the current row 7, although 30 was typed.
                cancelled = DriveDialog<GoToLineDlg, int>(() => GridViewConFun.ShowGoToLineDlg(50, 7), dlg =>
                {
                    All(dlg).OfType<NumericUpDown>().Single().Value = 30;
                    All(dlg).OfType<Button>().Single(b => b.Text == "取消").PerformClick();
                });
            });
            Assert.Equal(20, typed);
            Assert.Equal(7, cancelled);
        }

        [Fact]
        public void ReplaceAllAfterFindNextReplacesEachMatchOnce()
        {
            // 012: GridViewConFun.ShowSearchNReplaceDlg in replace mode, "a" -> "ab" (the key in its
            // replacement): Find Next, then Replace All -> each of the two cells replaced once.
            string first = null, second = null;
            RunUi(() =>
            {
                AxJQGridView ax = new AxJQGridView();
                // The control is created before GridData is reset to 4 by 3 and cells (1,1) and
                // (2,1) get "a".
                ax.CreateControl();
                ax.GridData.Reset(4, 3);
                ax.GridData.set_CellData(1, 1, "a");
                ax.GridData.set_CellData(2, 1, "a");
                DriveDialog<SearchNReplaceDlg, bool>(() => GridViewConFun.ShowSearchNReplaceDlg(ax), dlg =>
                {
                    All(dlg).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripButton>())
                        .Single(b => b.Name == "toolStripButtonQuickReplace").PerformClick();
                    All(dlg).OfType<ComboBox>().Single(c => c.Name == "comboBoxString").Text = "a";
                    All(dlg).OfType<ComboBox>().Single(c => c.Name == "comboBoxToReplaceStr").Text = "ab";
                    // Find Next comes first, then Replace All. Since "ab" contains "a", a cell
                    // replaced twice would read "abb", so each cell must end as exactly "ab".
                    All(dlg).OfType<Button>().Single(b => b.Name == "btnNext").PerformClick();
                    All(dlg).OfType<Button>().Single(b => b.Name == "btnReplaceAll").PerformClick();
                    // Close ends the modal loop, so showDialog returns and the cells can be read.
                    dlg.Close();
                });
                first = ax.GridData.get_CellData(1, 1);
                second = ax.GridData.get_CellData(2, 1);
            });
            Assert.Equal("ab", first);
            Assert.Equal("ab", second);
        }
    }
}
