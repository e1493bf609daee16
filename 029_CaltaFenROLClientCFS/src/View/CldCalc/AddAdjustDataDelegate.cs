using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    /// <summary>
    /// Hands the adjusting entries that the single-entry dialog saved to the list that shows them.
    /// </summary>
    public delegate void AddAdjustDataDelegate(List<CommonCldModel> list);
}
