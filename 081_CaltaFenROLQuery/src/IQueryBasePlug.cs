/*
 * Declares plug-in hooks called before, during and after query execution, each given the sender.
 */
namespace CaltaFen.ROL.Query
{
    interface IQueryBasePlug
    {
        void DoBeforeExecute(object sender);

        void DoAfterExecute(object sender);

        void DoExcute(object sender);
    }
}
