/*
 * Form base that takes part in the IWindow tree like UIControl: it holds model definitions, child
 * windows and a ParentWindow. The parameterless constructor records the instance as the static
 * MainForm; the IWindow constructor instead links the form under that parent at once. On Load, a
 * form with a DomainName sends a GET request to the current UIEngine. On Closed or Disposed the
 * form removes itself from its parent's child list.
 */
#region

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CaltaFen.Framework.Log;
using CaltaFen.ROL.UI.Core.Engine;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;

#endregion

namespace CaltaFen.ROL.UI.Window
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    public class UIForm : Form, IWindow
    {
        private IContainer components;

        /// <summary>
        /// Set on every parameterless construction, so it holds the last UIForm built that way,
        /// including wrappers that FormUtil.OpenModalForm makes when the parent is not an IWindow.
        /// </summary>
        public static UIForm MainForm { get; private set; }

        private readonly List<ModelDefine> _models = new List<ModelDefine>();

        private readonly List<IWindow> _windowChilds = new List<IWindow>();

        public UIForm()
        {
            WindowStyle = EnumWindowStyle.ModalDialog;
            InitializeComponent();
            MainForm = this;
            Load += UIForm_Load;
            Closed += UIForm_Closed;
            Disposed += UIForm_Disposed;
        }

        /// <summary>
        /// Links both ways at once, so parent must not be null; MainForm is left unchanged.
        /// </summary>
        public UIForm(IWindow parent)
        {
            WindowStyle = EnumWindowStyle.ModalDialog;
            InitializeComponent();
            ParentWindow = parent;
            parent.WindowChilds.Add(this);

            Load += UIForm_Load;
            Closed += UIForm_Closed;
            Disposed += UIForm_Disposed;
        }

        public EnumWindowStyle WindowStyle { get; set; }

        /// <summary>
        /// Disposed repeats the detach for forms disposed without being closed; because the link is
        /// cleared, a second run does nothing.
        /// </summary>
        private void UIForm_Disposed(object sender, System.EventArgs e)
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
        /// Detaches as soon as the form closes.
        /// </summary>
        private void UIForm_Closed(object sender, System.EventArgs e)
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
        /// Only a form with a DomainName sends the GET request, with an empty expression; other
        /// forms load without the engine.
        /// </summary>
        private void UIForm_Load(object sender, System.EventArgs e)
        {
            if (!DesignMode)
            {
                if (!string.IsNullOrEmpty(DomainName))
                {
                    ((UIEngine)Engine.Current).ProcessRequest("GET", this, "", null);
                }
            }
        }

        public string DomainName { get; set; }

        [Browsable(false)]
        public IWindow ParentWindow { get; private set; }

        /// <summary>
        /// Same rules as UIControl.SetParentWindow: if parent already lists this form, the early
        /// return leaves ParentWindow unchanged.
        /// </summary>
        public void SetParentWindow(IWindow parent)
        {
            if (ParentWindow != null)
            {
                ParentWindow.WindowChilds.Remove(this);
            }

            if (parent != null)
            {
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

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<ModelDefine> Models => _models;

        [Browsable(false)]
        public List<IWindow> WindowChilds => _windowChilds;

        /// <summary>
        /// POST with no exclusion dictionary; unlike UIControl.Action, this method is not virtual.
        /// </summary>
        public void Action(string expressions)
        {
            ((UIEngine)Engine.Current).ProcessRequest("POST", this, expressions, null);
        }

        public void AsyncAction(string expressions)
        {
            ((UIEngine)Engine.Current).AsyncProcessRequest("POST", this, expressions);
        }

        /// <summary>
        /// Passes this form as the host, so FormUtil never needs its main-window fallback.
        /// </summary>
        public void OpenMdiForm(IWindow window, Control parentControl, string caption)
        {
            FormUtil.OpenMdiForm(this, window, parentControl, caption);
        }

        public DialogResult OpenModalForm(IWindow window, string caption, FormBorderStyle borderStyle)
        {
            return FormUtil.OpenModalForm(this, window, caption, borderStyle);
        }

        /// <summary>
        /// Empty hook that WindowRegistory.NewWindow(name, param) calls after construction.
        /// </summary>
        public virtual void Init(object[] args)
        {
        }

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
        /// Creates the components container that Dispose releases and sets the default caption.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
            Text = "UIForm";
        }
    }
}
