/*
 * A message carrying one scheme id, set in the constructor and read-only afterwards.
 */
namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    //方案另存为消息
    public class LayoutSchemeSaveAsMsg
    {
        public LayoutSchemeSaveAsMsg(int schemeId)
        {
            LayoutSchmeId = schemeId;
        }

        public int LayoutSchmeId { get; private set; }
    }
}
