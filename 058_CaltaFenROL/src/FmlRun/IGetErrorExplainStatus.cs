/*
 * Declares a check of whether one formula error may be updated, with an error message.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.FmlRun
{
    public interface IGetErrorExplainStatus
    {
        bool CanErrorUpdate(int taskId, string period, string dataAreaCode, int formId, string entityKey, int fml_id, IContext rolContext);

        string ErrorMsg { get; }
    }
}
