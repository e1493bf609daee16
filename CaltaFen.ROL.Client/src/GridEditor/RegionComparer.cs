using System.Collections.Generic;

namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// Orders regions as they lie in the grid: top to bottom, then left to right.
    /// </summary>
    public class RegionComparer : IComparer<IRegionInfo>
    {
        public int Compare(IRegionInfo x, IRegionInfo y)
        {
            int result = x.Top.CompareTo(y.Top);
            return result != 0 ? result : x.Left.CompareTo(y.Left);
        }
    }
}
