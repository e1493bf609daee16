/*
 * Holds a current row and column together with an older row and column as four integer properties,
 * each zero by default.
 */
namespace CaltaFen.ROL.UI.QueryPanel.Block
{
    public class ActiveDim
    {
        public int Row
        {
            get;
            set;
        }

        public int Col
        {
            get;
            set;
        }

        public int OldRow
        {
            get;
            set;
        }

        public int OldCol
        {
            get;
            set;
        }
    }
}
