/*
 * A node in a grid header tree: Childs and ParentCell link the cells, PosX and PosY place a cell,
 * and XSpan and YSpan start at 1, so a new cell covers one column and one row.
 */
namespace CaltaFen.ROL.Query {
    using System.Collections.Generic;
    using CaltaFen.ROL.Definitions;

    public class HeadCellInfo {
        public List<HeadCellInfo> Childs;
        public string Name;
        public string Title;
        public int PosX;
        public int PosY;
        public object Tag;
        public string Code;
        public bool IsSql;
        public bool IsExp;
        public HashSet<int> GlobalFieldSet;
        public FieldType DataType;
        public int DotNum;
        public HeadCellInfo ParentCell;
        public HeadCellEnum ShowType;
        public int XSpan = 1;
        public int YSpan = 1;
    }
}
