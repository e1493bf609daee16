/*
 * Message carrying the id of the current layout scheme, set by its constructor.
 */
namespace CaltaFen.ROL.UI.PortalIndexModules.Msg
{
    public class ReloadLayoutSchemeListMsg
    {
        /// <summary>
        /// 当前布局方案Id
        /// </summary>
        public int CurrentLayoutSchemeId { get; set; }

        public ReloadLayoutSchemeListMsg(int currentLayoutSchemeId)
        {
            CurrentLayoutSchemeId = currentLayoutSchemeId;
        }
    }
}
