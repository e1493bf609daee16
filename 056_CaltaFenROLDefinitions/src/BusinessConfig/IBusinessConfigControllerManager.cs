/*
 * Lets callers obtain the business config controller and reset it.
 */
namespace CaltaFen.ROL.Definitions.BusinessConfig
{
    public interface IBusinessConfigControllerManager
    {
        IBusinessConfigController GetController();

        void ResetController();
    }
}
