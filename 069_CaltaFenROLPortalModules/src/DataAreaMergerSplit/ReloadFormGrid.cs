/*
 * Carries a load mode; FormGridModel forces it on every row unless it is -1.
 */
namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// 重装Grid表单
    /// </summary>
    public class ReloadFormGrid
    {
        public int MergeType { get; private set; }

        public ReloadFormGrid(int mergeType)
        {
            MergeType = mergeType;
        }
    }
}
