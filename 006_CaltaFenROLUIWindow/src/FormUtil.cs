/*
 * Places an IWindow inside an existing form, either embedded in a container control or shown as a
 * modal dialog. When no parent form is given, both helpers fall back to another form: OpenMdiForm
 * first tries the form holding parentControl, then the current process's main window, while
 * OpenModalForm goes straight to the main window. UIControl and UIForm implement their OpenMdiForm
 * and OpenModalForm by calling these methods with their own containing form.
 */
#region

using System.Diagnostics;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;

#endregion

namespace CaltaFen.ROL.UI.Window
{
    class FormUtil
    {
        public static void OpenMdiForm(Form parentForm, IWindow window, Control parentControl, string caption)
        {
            var form = parentForm;
            var control = parentControl;
            // With no parent form, try the form that holds parentControl, then the main window of
            // the current process; Control.FromHandle gives null when that window is not a managed
            // control, and form then stays null.
            if (form == null)
            {
                if (control != null)
                {
                    form = control.FindForm();
                }
                if (form == null)
                {
                    Process process = Process.GetCurrentProcess();
                    form = (Form)Control.FromHandle(process.MainWindowHandle);
                }
            }

            // Without a target control the content is placed directly on the form.
            if (control == null)
            {
                control = form;
            }

            // A UIControl fills the target control and is brought to front so it covers earlier
            // content; the form caption becomes caption, or the control's own Text when caption is
            // null.
            if (window is UIControl)
            {
                UIControl childUiControl = window as UIControl;
                childUiControl.BackColor = form.BackColor;
                childUiControl.Parent = control;
                control.Controls.Add(childUiControl);
                childUiControl.Dock = DockStyle.Fill;
                form.Text = caption ?? childUiControl.Text;
                childUiControl.BringToFront();
            }
            else if (window is UIForm)
            {
                // A UIForm becomes a borderless, non-top-level child so it can sit inside a
                // control; TopLevel must be false before Controls.Add, because WinForms refuses to
                // add a top-level form to a control. Windows that are neither UIControl nor UIForm
                // are not placed.
                UIForm childForm = window as UIForm;
                form.IsMdiContainer = true;
                childForm.BackColor = form.BackColor;
                childForm.FormBorderStyle = FormBorderStyle.None;

                childForm.Dock = DockStyle.Fill;
                childForm.TopLevel = false;
                childForm.Icon = form.Icon;
                control.Controls.Add(childForm);

                form.Text = caption ?? childForm.Text;

                // Adding the child form does not make it visible; Show does.
                childForm.Show();
            }
        }

        public static DialogResult OpenModalForm(Form parentForm, IWindow window, string caption, FormBorderStyle borderStyle)
        {
            var parent = parentForm;
            if (parent == null)
            {
                Process process = Process.GetCurrentProcess();
                parent = (Form)Control.FromHandle(process.MainWindowHandle);
            }

            UIForm form;
            if (window is UIControl)
            {
                // The wrapper becomes a child of parentForm only when that form is itself an
                // IWindow; otherwise the parameterless UIForm constructor runs, which also makes
                // the wrapper the static UIForm.MainForm. The check uses parentForm, not the
                // main-window fallback.
                form = parentForm is IWindow ? new UIForm((IWindow)parentForm) : new UIForm();

                var childUiControl = window as UIControl;

                form.Text = caption ?? childUiControl.Text;
                // Pads the form around the control, for example a 400x300 control gets a 408x327
                // form.
                form.Width = childUiControl.Width + 8;
                form.Height = childUiControl.Height + 27;
                childUiControl.Dock = DockStyle.Fill;
                form.Controls.Add(childUiControl);
            }
            else
            {
                form = window as UIForm;
            }
            form.FormBorderStyle = borderStyle;
            // Fixed border styles also lose their minimize and maximize boxes.
            if (borderStyle == FormBorderStyle.FixedSingle || borderStyle == FormBorderStyle.FixedDialog)
            {
                form.MinimizeBox = false;
                form.MaximizeBox = false;
            }
            form.StartPosition = FormStartPosition.CenterScreen;
            // Icon and back colour come from the resolved parent, which may be the process main
            // window.
            if (parent != null)
            {
                form.Icon = parent.Icon;
                form.BackColor = parent.BackColor;
            }
            form.ShowInTaskbar = false;
            // ShowDialog blocks until the dialog closes and returns the result it closed with.
            return form.ShowDialog(parent);
        }
    }
}
