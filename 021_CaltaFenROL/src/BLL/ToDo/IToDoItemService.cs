/*
 * Registers, removes and looks up to-do sources by resource code; GetAllToDoSource returns void,
 * so results reach callers only through their list.
 */
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.BLL.ToDo
{
    public interface IToDoItemService
    {
        void Register(ToDoSource rc);

        void UnRegister(string toDoResourceCode);
        ToDoSource GetToDoSource(string toDoResourceCode);

        void GetAllToDoSource(IList toDoResources);
    }
}
