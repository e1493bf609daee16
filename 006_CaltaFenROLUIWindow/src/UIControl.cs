/*
 * UserControl base that takes part in the IWindow tree: it holds model definitions and a list of
 * child windows, and tracks its ParentWindow. Several WinForms events keep the parent and child
 * links in step. ControlAdded registers UIControls found beneath an added control, Load attaches
 * this control to the nearest IWindow ancestor, and ControlRemoved and Disposed detach it. Action
 * and AsyncAction pass expressions to the current UIEngine as POST requests with this control as
 * the window. The Open helpers call FormUtil with the control's containing form.
 */
#region

using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.Framework.Log;
using CaltaFen.ROL.UI.Core.Engine;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;

#endregion

namespace CaltaFen.ROL.UI.Window
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    public class UIControl : UserControl, IWindow
    {
        private readonly List<ModelDefine> _models = new List<ModelDefine>();
        private readonly List<IWindow> _windowChilds = new List<IWindow>();
        private Stopwatch _sw;
        private IContainer components;
        public string DomainName { get; set; }

        public UIControl()
        {
            // Default style; WindowRegistory.NewWindow replaces it with the registered attribute's
            // style.
            WindowStyle = EnumWindowStyle.ModalDialog;
            Disposed += UiControlDisposed;
            Load += UiControlLoad;
            ControlAdded += UiControlControlAdded;
            ControlRemoved += UiControlControlRemoved;
            InitializeComponent();
        }

        public EnumWindowStyle WindowStyle { get; set; }

        /// <summary>
        /// 父窗体
        /// </summary>
        [Browsable(false)]
        public IWindow ParentWindow { get; private set; }

        /// <summary>
        /// Moves this control under parent after first leaving the old parent's child list. If
        /// parent already lists this control, the method returns before ParentWindow is assigned,
        /// so ParentWindow keeps its old value. Passing null detaches the control and clears
        /// ParentWindow.
        /// </summary>
        public void SetParentWindow(IWindow parent)
        {
            if (ParentWindow != null)
            {
                ParentWindow.WindowChilds.Remove(this);
            }

            if (parent != null)
            {
                // Identity check by reference; it keeps duplicates out of WindowChilds.
                foreach (var window in parent.WindowChilds)
                {
                    if (window == this)
                    {
                        //已经存在
                        return;
                    }
                }

                //加入新的
                parent.WindowChilds.Add(this);
            }

            ParentWindow = parent;
        }

        /// <summary>
        /// 模型定义列表只读列表
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<ModelDefine> Models => _models;

        /// <summary>
        /// 子窗体只读列表
        /// </summary>
        [Browsable(false)]
        public List<IWindow> WindowChilds => _windowChilds;

        /// <summary>
        /// Sends expressions to the engine as a POST with this control as the window, and passes
        /// exceptPropery through; the one-argument overload passes null. Engine.Current must be a
        /// UIEngine, or the cast throws.
        /// </summary>
        public virtual void Action(string expressions, Dictionary<string, HashSet<string>> exceptPropery)
        {
            ((UIEngine)Engine.Current).ProcessRequest("POST", this, expressions, exceptPropery);
        }

        public virtual void Action(string expressions)
        {
            ((UIEngine)Engine.Current).ProcessRequest("POST", this, expressions, null);
        }

        /// <summary>
        /// Asynchronous counterpart; it takes no exclusion dictionary.
        /// </summary>
        public void AsyncAction(string expressions)
        {
            ((UIEngine)Engine.Current).AsyncProcessRequest("POST", this, expressions);
        }

        /// <summary>
        /// Wraps control in a new UIForm registered as a child of this control, but does not show
        /// it. The form is sized on its Load event with the same +8 by +27 padding that
        /// FormUtil.OpenModalForm uses.
        /// </summary>
        public UIForm Open(UIControl control)
        {
            UIForm form = new UIForm(this);
            form.Text = control.Text;
            form.Controls.Add(control);
            form.Load += (sender, e) =>
            {
                form.Width = control.Width + 8;
                form.Height = control.Height + 27;
                control.Dock = DockStyle.Fill;
            };
            return form;
        }

        public void OpenMdiForm(IWindow window, Control parentControl, string caption)
        {
            // ParentForm is null while the control is not hosted in a form; FormUtil then falls
            // back to the parentControl's form or the main window.
            var form = ParentForm;
            FormUtil.OpenMdiForm(form, window, parentControl, caption);
        }

        public DialogResult OpenModalForm(IWindow window, string caption, FormBorderStyle borderStyle)
        {
            var form = ParentForm;
            return FormUtil.OpenModalForm(form, window, caption, borderStyle);
        }

        /// <summary>
        /// Static handler: a removed UIControl child is detached from whatever ParentWindow it has,
        /// not necessarily this control. Only a directly removed UIControl is handled; UIControls
        /// nested inside a removed plain container keep their links.
        /// </summary>
        private static void UiControlControlRemoved(object sender, ControlEventArgs e)
        {
            if (e.Control is UIControl control)
            {
                if (control.ParentWindow != null)
                {
                    control.ParentWindow.WindowChilds.Remove(control);
                    control.ParentWindow = null;
                }
            }
        }

        private void UiControlControlAdded(object sender, ControlEventArgs e)
        {
            AddChild(this, e.Control);
        }

        /// <summary>
        /// Searches down through plain containers for UIControls and stops at the first UIControl
        /// on each branch, leaving that control's own descendants to its own handlers. A UIControl
        /// that already has a ParentWindow is skipped. Controls added later inside a plain
        /// container raise no ControlAdded here.
        /// </summary>
        private static void AddChild(UIControl uiControl, Control control)
        {
            if (control is UIControl childControl)
            {
                if (childControl.ParentWindow == null)
                {
                    uiControl.WindowChilds.Add(childControl);
                    childControl.ParentWindow = uiControl;
                }
            }
            else
            {
                foreach (Control child in control.Controls)
                {
                    AddChild(uiControl, child);
                }
            }
        }

        /// <summary>
        /// Outside the designer, a disposed control removes itself from its parent's child list.
        /// </summary>
        private void UiControlDisposed(object sender, System.EventArgs e)
        {
            if (!DesignMode)
            {
                if (ParentWindow != null)
                {
                    ParentWindow.WindowChilds.Remove(this);
                    ParentWindow = null;
                }
            }
        }

        /// <summary>
        /// At Load, walks up Parent until it finds an IWindow or reaches the top. The walk also
        /// stops if the chain leads back to this control. The control then joins that window's
        /// children unless it is already listed there, for example after AddChild linked it first.
        /// </summary>
        private void UiControlLoad(object sender, System.EventArgs e)
        {
            if (!DesignMode)
            {
                var parent = Parent;
                while (true)
                {
                    if (parent == null || parent == this)
                    {
                        break;
                    }
                    if (parent is IWindow)
                    {
                        break;
                    }
                    parent = parent.Parent;
                }

                if (parent != null)
                {
                    var temp = parent as IWindow;
                    var isAdd = true;
                    for (int i = 0; i < temp.WindowChilds.Count; i++)
                    {
                        // Only UIControl entries are compared, by reference.
                        var child = (temp.WindowChilds[i]) as UIControl;
                        if (child != null)
                        {
                            if (this == child)
                            {
                                isAdd = false;
                                break;
                            }
                        }
                    }
                    if (isAdd)
                    {
                        temp.WindowChilds.Add(this);
                        ParentWindow = temp;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the containing form if there is one; does nothing when the control is not hosted.
        /// </summary>
        protected void FormClose()
        {
            Form form = ParentForm;
            form?.Close();
        }

        /// <summary>
        /// Closes the form that holds this control with the given result.
        /// </summary>
        protected void FormClose(DialogResult result)
        {
            Form form = ParentForm;
            if (form != null)
            {
                // Setting DialogResult before Close makes a modal caller's ShowDialog return this
                // result.
                form.DialogResult = result;
                form.Close();
            }
        }

        /// <summary>
        /// Empty hook that WindowRegistory.NewWindow(name, param) calls after construction; derived
        /// controls override it.
        /// </summary>
        public virtual void Init(object[] args)
        {
        }

        /// <summary>
        /// Returns Control.Name, which the base InitializeComponent sets to "UIControl".
        /// </summary>
        string IWindow.Name => Name;

        public object SelfTag { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Font-based autoscaling with a 6 by 12 base font size.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "UIControl";
            ResumeLayout(false);
        }
    }
}
