/*
 * Holds a sort expression and whether the sort is descending.
 */
namespace CaltaFen.ROL.BLL
{
    public class SortDefine
    {
        public string SortExpression { get; set; }

        public bool IsDescending { get; set; }

    }
}
