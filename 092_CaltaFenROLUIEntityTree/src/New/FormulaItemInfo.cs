/*
 * A serializable formula entry with an index, a name and the formula text. ToString returns only
 * the formula, so it shows as that text wherever a string is needed.
 */
using System;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    [Serializable]
    public class FormulaItemInfo
    {
        public string Index { get; set; }
        public string Name { get; set; }
        public string Formula { get; set; }

        public FormulaItemInfo(string index, string name, string formula)
        {
            Index = index;
            Name = name;
            Formula = formula;
        }

        public override string ToString()
        {
            return Formula;
        }
    }
}
