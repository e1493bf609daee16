namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// Display mode of the entity tree, passed to SelectEntitys as DisplayMode; callers that
    /// select over all versions (TableDefine.AllVersionsDate) pass 1.
    /// </summary>
    public enum EntityTreeMode
    {
        HistoryVersionModel = 1
    }
}
