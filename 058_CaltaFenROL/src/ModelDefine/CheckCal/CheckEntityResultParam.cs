/*
 * Holds fixed string keys naming the check id, the id carried after a check, and the page count
 * and page start used for check-result entity paging.
 */
namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class CheckEntityResultParam
    {
        public CheckEntityResultParam()
        { }

        public static readonly string CheckId = "CheckResultCheckId";
        public static readonly string TheCheckIdAfterCheck = "AfterCheck_Id";
        public static readonly string EntityPageCount = "CheckResultPageCount";
        public static readonly string EntityPageStart = "CheckResultPageStart";
    }
}
