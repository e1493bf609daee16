/*
 * Empty message type; WizardFormulaOptionsModel registers OnProcessOpen as its handler.
 */
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class ProcessOpenMsg
    {
    }
}
