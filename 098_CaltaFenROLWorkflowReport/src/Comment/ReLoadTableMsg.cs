/*
 * Carries the form, scheme, formula type and keyword to CommentGridModel's reload handler. A
 * message made without setting FormulaType leaves it at 0, which makes the handler use ColumuType
 * 1.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    public class ReLoadTableMsg
    {
        public ReLoadTableMsg()
        {
 
        }
        public ReLoadTableMsg(int formID, int schemeID, int formulaType, string keyword)
        {
            FormID = formID;
            SchemeID = schemeID;
            FormulaType = formulaType;
            KeyWord = keyword;
        }
        public int FormID { get; set; }
        public int SchemeID { get; set; }
        public int FormulaType { get; set; }
        public string KeyWord { get; set; }
    }
}
