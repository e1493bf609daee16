using System;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using com.miletra.expression.common;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.BLL.ToDo
{
    /// <summary>
    /// A single to-do entry with an id, short text, details, a deadline and its source code.
    /// </summary>
    public interface IToDoItem
    {
        /// <summary>
        /// ToDoItem主键
        /// </summary>
        Object Id
        {
            // Typed as Object, so each source chooses its own key type.
            get;
        }

        /// <summary>
        /// ToDoItem缩略语
        /// </summary>
        string Abbreviation
        {
            get;
        }

        /// <summary>
        /// ToDoItem的详细的信息
        /// </summary>
        string Information
        {
            get;
        }

        /// <summary>
        /// ToDoItem的截至日期
        /// </summary>
        DateTime DeadLine
        {
            // DateTime is a value type, so every item returns some deadline and can never return
            // null.
            get;
        }

        /// <summary>
        /// ToDoItem所属于ToDo任务的资源代码
        /// </summary>
        string ToDoSourceCode
        {
            // Code of the source this item belongs to, matching the codes used by
            // IToDoItemService.
            get;
        }

        /// <summary>
        /// 处理ToDoItem
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="control"></param>
        /// <param name="environmentParameter"></param>
        void Resolve(ModelDomain domain, Model control, EnvironmentParameter environmentParameter);
    }
}
