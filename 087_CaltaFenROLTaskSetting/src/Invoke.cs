/*
 * Internal delegate type taking an IContext and returning nothing.
 */
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.Definitions;
using System.Data.SqlClient;

namespace CaltaFen.ROL.TaskSetting
{
    delegate void Invoke(IContext context);
}
