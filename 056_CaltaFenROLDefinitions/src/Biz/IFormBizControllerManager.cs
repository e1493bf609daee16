/*
 * Hands out the form design-time business controller and releases it again.
 */
namespace CaltaFen.ROL.Definitions.Biz
{
    public interface IFormBizControllerManager
    {
        IFormBizDesignController GetFormBizDesignTimeController();

        void ReleaseDesignController();
    }
}
