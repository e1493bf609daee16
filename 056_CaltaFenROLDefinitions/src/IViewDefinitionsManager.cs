/*
 * Hands out design-time and runtime view controllers and releases each separately.
 */
namespace CaltaFen.ROL.Definitions
{
    public interface IViewDefinitionsManager
    {
        IDesignTimeViewController GetDesignTimeViewController();
        IRunTimeViewController GetRuntimeViewController();
        void ReleaseDesignController();
        void ReleaseRunController();
    }
}
