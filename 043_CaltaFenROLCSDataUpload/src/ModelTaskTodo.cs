using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.BLL.ToDo;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.DataUpload
{
    public class ModelTaskTodo : UIControl
    {
        #region 重定义事件
        public delegate void ModelTaskTodoHandler(List<IToDoItem> list);

        /// <summary>
        /// Backing delegate for the explicit ModelTaskTodoDone accessors; it stays null until a
        /// handler subscribes.
        /// </summary>
        private ModelTaskTodoHandler ModelTaskTodoHandlerList;

        public event ModelTaskTodoHandler ModelTaskTodoDone
        {
            add { ModelTaskTodoHandlerList += value; }
            remove { ModelTaskTodoHandlerList -= value; }
        }

        #endregion


        private List<IToDoItem>_todoItems;

        private IContainer components;
        private ListView lstTodo;
        private ProviderSource TaskSelectProvider;

        public List<IToDoItem> TodoItems
        {
            get{ return _todoItems; }
            set
            {
                _todoItems =value;
                // The null check skips raising when no one has subscribed, and BOffen gates
                // notification, so a false value stores the list silently.
                if (ModelTaskTodoHandlerList != null && BOffen)
                {
                    ModelTaskTodoHandlerList(_todoItems);
                }              
             }
        }

        public List<IToDoItem> GetTodoItems()
        {
            this.BOffen = false;
            Action("ModelNTodoPanel.GetTodoItem");
            return TodoItems;
        }

        public bool BOffen { get; set; }
        public ModelTaskTodo()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            PropertyBinding todoItemsBinding = new PropertyBinding();
            PropertyBinding bOffenBinding = new PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.TaskSelectProvider = new ProviderSource(this.components);
            this.lstTodo = new ListView();
            this.SuspendLayout();
            // 
            // TaskSelectProvider
            // 
            todoItemsBinding.Control = this;
            todoItemsBinding.Member = "TodoItems";
            todoItemsBinding.Name = "TodoItems";
            bOffenBinding.Control = this;
            bOffenBinding.Member = "BOffen";
            bOffenBinding.Name = "BOffen";
            this.TaskSelectProvider.Bindings.Add(todoItemsBinding);
            this.TaskSelectProvider.Bindings.Add(bOffenBinding);
            this.TaskSelectProvider.CanSetNull = false;
            // 
            // lstTodo
            // 
            this.lstTodo.Dock = DockStyle.Fill;
            this.lstTodo.Location = new Point(0, 0);
            this.lstTodo.Name = "lstTodo";
            this.lstTodo.Size = new Size(446, 256);
            this.lstTodo.TabIndex = 4;
            this.lstTodo.UseCompatibleStateImageBehavior = false;
            this.lstTodo.View = View.List;
            // 
            // ModelTaskTodo
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lstTodo);
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = "ModelTTodoPanel";
            modelDefine.Name = "ModelNTodoPanel";
            modelDefine.Provider = this.TaskSelectProvider;
            modelDefine.ProviderType = "UI.CS.TodoPanel.Provider";
            modelDefine.References = null;
            modelDefine.State = default(ModelStateCode);
            this.Models.Add(modelDefine);
            this.Name = "ModelTaskTodo";
            this.Size = new Size(446, 256);
            this.ResumeLayout(false);
        }
    }
}
