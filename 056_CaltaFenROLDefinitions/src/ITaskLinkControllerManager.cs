/*
 * Hands out design-time or runtime task link controllers, or one chosen by ParamType, and resets
 * each kind.
 */
namespace CaltaFen.ROL.Definitions
{
    public interface ITaskLinkControllerManager
    {
        ITaskLinkDesignController GetDesignTimeController();
        ITaskLinkRuntimeController GetRuntimeController();
        ITaskLinkController GetController(ParamType type);
        void ResetDesignTimeController();
        void ResetRunTimeController();
    }
}
