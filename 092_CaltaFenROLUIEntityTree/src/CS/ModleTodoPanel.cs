using CaltaFen.ROL.BLL.EntityViewUtil;
using CaltaFen.ROL.BLL.ToDo;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using static CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel;
using CaltaFen.ROL.Workflow.Report.ToDo;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.EntityTree.CS
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class ModleTodoPanel : Model
    {
        public override void Load()
        {
            if ((bool)Provider["BOffen"] == true)
            {
                Provider["TodoItems"] = GetTodoItems();
            }
        }
        public override void Action(string name)
        {
            switch (name)
            {

                case "GetTodoItem":
                    {
                        Provider["TodoItems"] = GetTodoItems();
                        break;
                    }
            }
        }
        private List<IToDoItem> GetTodoItems()
        {
            List<ToDoSource> toDoSourceList = new List<ToDoSource>();
            List<IToDoItem> todoItems = new List<IToDoItem>();

            // The integration fills the source list in place. Each source then appends its items
            // for the current context into a fresh list.
            ToDoItemIntegration.Default.GetAllToDoSource(toDoSourceList);
            foreach (ToDoSource source in toDoSourceList)
            {
                List<IToDoItem> items = new List<IToDoItem>();
                source.GetAllToDoItems(Context, items);
                todoItems.AddRange(items);
            }
            
            // Only WorkFlowToDoItem entries are changed here; every other item is returned as its
            // source produced it.
            foreach (IToDoItem todo in todoItems)
            {
                if (todo is WorkFlowToDoItem)
                {
                    WorkFlowToDoItem item = (WorkFlowToDoItem)todo;
                    int viewId = EntityViewUtil.FindDefaultDisplayEntityViewWithoutProfile(Context, item.TaskId).ID;
                    item.ViewId = viewId;
                }
            }
           


            return todoItems;

        }


    }

    [Serializable]
    public class ToDoItem : CaltaFen.ROL.UI.Controls.Data.DataItem
    {
        public string Id { get; set; }
        public int Index { get; set; }
        public string Title { get; set; }
        public string SourceCode { get; set; }
    }

}
