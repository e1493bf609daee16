/*
 * Drives the real login dialog end to end on an STA thread. A WinForms timer on that thread fires
 * every 200 ms while Login's modal dialog runs the message loop. It fills in the form and clicks
 * the login button once. When the error dialog appears, it captures the dialog's label texts and
 * whether the login form is still visible, then closes the dialog. On the next tick it cancels the
 * login form so Login returns. The test thread waits up to 90 s.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Client.WinMain.Login;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class StartTests
    {
        // The program's start (Program.Main) begins with LoginUtil.Login(): the login dialog,
        // then the login web service at the typed address. Nothing listens on port 9 here.
        [Fact]
        public void ALoginToAnAddressWhereNoServerAnswersShowsTheClientsMessageAndTheDialogStays()
        {
            // The parameterless Login overload is picked through Type.EmptyTypes on the non-public
            // LoginUtil type.
            MethodInfo login = typeof(LoginFormNew).Assembly
                .GetType("CaltaFen.ROL.Client.WinMain.Login.LoginUtil")
                .GetMethod("Login", Type.EmptyTypes);
            string message = null;
            bool loginFormStillOpen = false;
            object result = null;
            Exception error = null;

            // message, loginFormStillOpen, result and error are written on this thread and read
            // only after Join has returned.
            Thread ui = new Thread(() =>
            {
                // A WinForms timer ticks on this thread's message loop, which the modal dialog
                // inside Login keeps running.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                bool clicked = false;
                timer.Tick += (s, e) =>
                {
                    Form[] open = Application.OpenForms.Cast<Form>().ToArray();
                    LoginFormNew form = open.OfType<LoginFormNew>().FirstOrDefault();
                    CommonMsgDlg dlg = open.OfType<CommonMsgDlg>().FirstOrDefault();
                    // The checks run in this order: error dialog first, then the one-time fill and
                    // click, then cancel once a message exists. For example: tick 1 fills the form
                    // and queues the click, tick 2 reads and closes the error dialog, tick 3
                    // cancels the login form.
                    if (dlg != null)
                    {
                        message = string.Join("|", AllControls(dlg).OfType<Label>().Select(l => l.Text));
                        loginFormStillOpen = form != null && form.Visible;
                        // Setting DialogResult on a modal form closes it, which lets the click's
                        // handler go on.
                        dlg.DialogResult = DialogResult.OK;
                    }
                    else if (form != null && !clicked && form.Visible)
                    {
                        clicked = true;
                        form.Controls.Find("cmbUserName", true)[0].Text = "alice";
                        form.Controls.Find("tbPwd", true)[0].Text = "secret";
                        form.Controls.Find("cmbUrl", true)[0].Text = "http://127.0.0.1:9/";
                        // clicked after this tick returns: a tick does not fire again while it runs
                        Button ok = form.Controls.OfType<Button>().Single(b => b.Text == "登录");
                        form.BeginInvoke((MethodInvoker)ok.PerformClick);
                    }
                    else if (form != null && message != null)
                    {
                        // Cancelling the login dialog makes Login return false, which is asserted
                        // below.
                        form.DialogResult = DialogResult.Cancel;
                    }
                };
                timer.Start();
                try
                {
                    result = login.Invoke(null, null);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                timer.Stop();
            });
            // WinForms forms and timers need a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(TimeSpan.FromSeconds(90)), "the login dialog did not close");

            Assert.Null(error);
            // result is a boxed object, so it is compared with false by equality.
            Assert.Equal(false, result);
            Assert.NotNull(message);
            Assert.StartsWith("登录失败：", message);
            Assert.True(loginFormStillOpen);
        }

        /// <summary>
        /// Lists every nested control depth first, each parent before its children, without the
        /// root itself.
        /// </summary>
        internal static Control[] AllControls(Control root)
        {
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
        }
    }
}
