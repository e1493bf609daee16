/*
 * Shows a marquee wait window on a separate background STA thread with its own message loop. Start
 * and End share the form and thread fields under one lock. Start either builds the form and starts
 * the thread, or only updates the texts of the window already up. End clears the fields, closes
 * the form on its own thread and waits briefly for that thread to finish. Calls must pair as Start
 * then End; a second Start before End doesn't stack windows.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CaltaFen.CommonControl
{
    /// <summary>
    /// 等待提示：Start 显示一个“请稍候”的进度窗口，End 关闭它。
    /// The window runs on its own UI thread, so it keeps animating while the caller's thread is
    /// busy with the work between Start and End. A Start while the window stands only changes its
    /// texts.
    /// </summary>
    public static class ShowGIFProc
    {
        /// <summary>
        /// Guards _form and _thread so that Start and End, called from different threads, see both
        /// set or both cleared.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Set by Start and cleared by End; the window it refers to belongs to the thread in
        /// _thread.
        /// </summary>
        private static ProcForm _form;
        private static Thread _thread;

        /// <summary>
        /// 进度窗口的背景色
        /// </summary>
        public static Color ProcBackColor { get; set; } = SystemColors.Control;

        /// <summary>
        /// 显示等待窗口
        /// </summary>
        /// <param name="caption">标题，空时不显示标题行</param>
        /// <param name="content">提示内容</param>
        public static void Start(string caption, string content)
        {
            lock (_lock)
            {
                if (_form != null)
                {
                    _form.SetTexts(caption, content);
                    return;
                }

                // The form object is made on the caller's thread, but Application.Run creates and
                // shows its window on the new thread, which then owns it.
                ProcForm form = new ProcForm(caption, content, ProcBackColor);
                // Set from the window's thread when it first shows; the lock stays held while
                // Start waits, so an End from another thread blocks until Start is done.
                ManualResetEvent shown = new ManualResetEvent(false);
                form.Shown += delegate { shown.Set(); };
                // Application.Run shows the form and pumps messages until it closes, and then the
                // thread ends.
                Thread thread = new Thread(() => Application.Run(form));
                // A background thread, so a window that is never closed doesn't keep the process
                // alive.
                thread.IsBackground = true;
                // WinForms windows need a single-threaded apartment.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // Waits until the window's handle stands, so that an End right after can close it.
                shown.WaitOne(5000);
                // If Shown hasn't come within 5 seconds the fields are set all the same; End then
                // skips the Invoke while no handle exists and only joins the thread.
                _form = form;
                _thread = thread;
            }
        }

        /// <summary>
        /// 关闭等待窗口
        /// </summary>
        public static void End()
        {
            lock (_lock)
            {
                ProcForm form = _form;
                Thread thread = _thread;
                // The fields are cleared first, so a later Start builds a new window even if
                // closing this one fails.
                _form = null;
                _thread = null;
                if (form == null)
                {
                    return;
                }
                // A window closed or disposed between the check and the call throws one of these;
                // it is gone already, so both are ignored.
                try
                {
                    if (form.IsHandleCreated && !form.IsDisposed)
                    {
                        // Invoke runs Close on the window's own thread and waits for it; closing
                        // the form that Application.Run was given ends that thread's message loop.
                        form.Invoke(new MethodInvoker(form.Close));
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
                if (thread != null)
                {
                    // Waits at most 2 seconds for the message loop to end; after that End returns
                    // anyway.
                    thread.Join(2000);
                }
            }
        }

        /// <summary>
        /// 等待窗口
        /// </summary>
        private class ProcForm : Form
        {
            private readonly Label _lblCaption;
            private readonly Label _lblContent;

            public ProcForm(string caption, string content, Color backColor)
            {
                // The window is fixed at 320 by 96, has no control box, stays on top and out of
                // the taskbar, so the user can neither close it nor lose it behind other windows.
                FormBorderStyle = FormBorderStyle.FixedSingle;
                ControlBox = false;
                ShowInTaskbar = false;
                TopMost = true;
                StartPosition = FormStartPosition.CenterScreen;
                Size = new Size(320, 96);
                BackColor = backColor;

                _lblCaption = new Label { Dock = DockStyle.Top, Height = 20, Font = new Font(Font, FontStyle.Bold), TextAlign = ContentAlignment.MiddleCenter };
                _lblContent = new Label { Dock = DockStyle.Top, Height = 28, TextAlign = ContentAlignment.MiddleCenter };
                ProgressBar bar = new ProgressBar { Dock = DockStyle.Bottom, Height = 18, Style = ProgressBarStyle.Marquee, MarqueeAnimationSpeed = 30 };
                // Docked controls are laid out last-added first: the caption takes the top, the
                // content goes beneath it, and the bar sits at the bottom.
                Controls.Add(bar);
                Controls.Add(_lblContent);
                Controls.Add(_lblCaption);
                ApplyTexts(caption, content);
            }

            public void SetTexts(string caption, string content)
            {
                if (IsDisposed)
                {
                    return;
                }
                // Start calls this from the caller's thread, so the change is posted to the
                // window's thread; BeginInvoke doesn't wait for it.
                if (InvokeRequired)
                {
                    BeginInvoke(new MethodInvoker(() => ApplyTexts(caption, content)));
                }
                else
                {
                    ApplyTexts(caption, content);
                }
            }

            private void ApplyTexts(string caption, string content)
            {
                _lblCaption.Text = caption ?? string.Empty;
                // A null or empty caption hides the caption row, leaving only the content and the
                // bar.
                _lblCaption.Visible = !string.IsNullOrEmpty(caption);
                _lblContent.Text = content ?? string.Empty;
            }
        }
    }
}
