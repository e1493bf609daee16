using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL.ToDo
{
    /// <summary>
    /// 一类待办事项的来源，按资源代码登记在 IToDoItemService 中。
    /// </summary>
    public abstract class ToDoSource
    {
        /// <summary>
        /// 资源代码，与其待办事项的 IToDoItem.ToDoSourceCode 相同
        /// </summary>
        public abstract string ToDoResourceCode { get; }

        /// <summary>
        /// 把当前用户在此来源中的全部待办事项加入 items
        /// </summary>
        public abstract void GetAllToDoItems(IContext context, List<IToDoItem> items);
    }
}
