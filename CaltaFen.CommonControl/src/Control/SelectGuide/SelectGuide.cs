/*
 * Wizard shell: a content panel that the host fills with one control per step, above a bottom bar
 * of buttons and a step label. The control builds no step content itself. It only tracks CurStep
 * and TotalStep and reports every button press through GuideSelectStep. The handler responds by
 * calling AddControlToGuide and setting the Btn…Enabled properties; this class never changes
 * button states.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.CommonControl.Control.SelectGuide
{
    /// <summary>
    /// 向导框架：上方显示当前步骤的控件，下方为“上一步、下一步、完成、取消”按钮。
    /// Back and Next change CurStep by one and raise GuideSelectStep with the new and the old
    /// step; Finish and Cancel raise it for the current step with isSubmit or isCancle set. The
    /// handler shows the step's control through AddControlToGuide.
    /// </summary>
    public class SelectGuide : UserControl
    {
        /// <summary>
        /// 步骤改变、完成或取消时的处理
        /// </summary>
        public delegate void DelegateOnGuideSelectStep(int curIndex, int oldIndex, bool isCancle, bool isSubmit);

        private readonly Panel _pnlContent;
        private readonly Label _lbStep;
        private readonly Button _btnBack;
        private readonly Button _btnNext;
        private readonly Button _btnSubmit;
        private readonly Button _btnCancle;

        public SelectGuide()
        {
            _pnlContent = new Panel { Dock = DockStyle.Fill };
            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 40,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(6)
            };
            _btnCancle = new Button { Text = "取消", Width = 80 };
            _btnSubmit = new Button { Text = "完成", Width = 80 };
            _btnNext = new Button { Text = "下一步", Width = 80 };
            _btnBack = new Button { Text = "上一步", Width = 80 };
            _lbStep = new Label { AutoSize = true, Margin = new Padding(3, 8, 20, 3) };
            // In a right-to-left flow the first control added sits at the right edge, so the
            // screen order is label, back, next, finish, cancel.
            buttons.Controls.AddRange(new System.Windows.Forms.Control[] { _btnCancle, _btnSubmit, _btnNext, _btnBack, _lbStep });

            _btnBack.Click += (s, e) => GoStep(CurStep - 1);
            _btnNext.Click += (s, e) => GoStep(CurStep + 1);
            // Finish and Cancel leave the step unchanged; both index arguments are the current
            // step.
            _btnSubmit.Click += (s, e) => Raise(CurStep, CurStep, false, true);
            _btnCancle.Click += (s, e) => Raise(CurStep, CurStep, true, false);

            // Adding the fill panel before the bottom bar makes docking place the bar first and
            // give the panel the space above it.
            Controls.Add(_pnlContent);
            Controls.Add(buttons);
        }

        /// <summary>
        /// 步骤改变、完成或取消时发生
        /// </summary>
        public event DelegateOnGuideSelectStep GuideSelectStep;

        private int _curStep;
        private int _totalStep;

        /// <summary>
        /// 当前步骤（从 1 开始）
        /// </summary>
        public int CurStep
        {
            get { return _curStep; }
            set
            {
                _curStep = value;
                // Setting the step refreshes the label but raises no event; only the buttons raise
                // GuideSelectStep.
                ShowStep();
            }
        }

        /// <summary>
        /// 总步骤数
        /// </summary>
        public int TotalStep
        {
            get { return _totalStep; }
            set
            {
                _totalStep = value;
                ShowStep();
            }
        }

        public bool BtnBackEnabled
        {
            get { return _btnBack.Enabled; }
            set { _btnBack.Enabled = value; }
        }

        public bool BtnNextEnabled
        {
            get { return _btnNext.Enabled; }
            set { _btnNext.Enabled = value; }
        }

        public bool BtnSubmitEnabled
        {
            get { return _btnSubmit.Enabled; }
            set { _btnSubmit.Enabled = value; }
        }

        public bool BtnCancleEnabled
        {
            get { return _btnCancle.Enabled; }
            set { _btnCancle.Enabled = value; }
        }

        /// <summary>
        /// 显示当前步骤的控件，替换上一步的控件
        /// </summary>
        public void AddControlToGuide(System.Windows.Forms.Control control)
        {
            _pnlContent.SuspendLayout();
            try
            {
                // The previous control is removed from the panel, not disposed, so the caller
                // keeps it and may show it again. Passing null leaves the panel empty.
                _pnlContent.Controls.Clear();
                if (control != null)
                {
                    _pnlContent.Controls.Add(control);
                }
            }
            finally
            {
                // Resumed in finally so a failing Add can't leave the panel's layout suspended.
                _pnlContent.ResumeLayout();
            }
        }

        private void GoStep(int step)
        {
            // Steps below 1 are ignored, and with TotalStep 0 there is no upper limit. At CurStep
            // 3 of 3, Next asks for step 4 and nothing happens.
            if (step < 1 || (TotalStep > 0 && step > TotalStep))
            {
                return;
            }
            int old = CurStep;
            // CurStep changes before the event, so the handler reads the new step. Next from step
            // 2 raises (3, 2, false, false).
            CurStep = step;
            Raise(step, old, false, false);
        }

        private void Raise(int curIndex, int oldIndex, bool isCancle, bool isSubmit)
        {
            if (GuideSelectStep != null)
            {
                GuideSelectStep(curIndex, oldIndex, isCancle, isSubmit);
            }
        }

        private void ShowStep()
        {
            // Stays blank until both TotalStep and CurStep are positive.
            _lbStep.Text = TotalStep > 0 && CurStep > 0 ? string.Format("第{0}步/共{1}步", CurStep, TotalStep) : string.Empty;
        }
    }
}
