/*
 * Reads work paper styles and their detail rows from the database, each ordered by its order
 * column. ReadStyle and ReadDetail map rows into entities for both public methods.
 * GetAllManuscriptStyles loads each style's details with one further query per style.
 * GetSubjectIItems first confirms that the style belongs to the requested system, then turns each
 * detail into a subject item. Each item's direction and category are taken from the system's
 * default subject version by matching codes.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 稿件（底稿）样式（IManuscriptStyle 的服务端，客户端所调的成员）：样式为表 CFS_WorkPaperTable
    /// 的行（Cwpt_*，属于体系 Ccsi_Id），样式明细为 CFS_WptDetail 的行（Cwptd_*，属于样式 Cwpt_Id）。
    /// </summary>
    public class ManuscriptStyleManager
    {
        /// <summary>
        /// Order is read as a string, while sorting is done by the query on the order column.
        /// </summary>
        private static ManuscriptStyle ReadStyle(IDataRecord r)
        {
            return new ManuscriptStyle
            {
                Id = DaoQuery.Int(r, CfsTableFieldConst.WPT_CWPT_ID),
                CldSystemId = DaoQuery.Int(r, CfsTableFieldConst.WPT_CCSI_ID),
                Title = DaoQuery.Str(r, CfsTableFieldConst.WPT_CWPT_TITLE),
                Description = DaoQuery.Str(r, CfsTableFieldConst.WPT_CWPT_DESC),
                Order = DaoQuery.Str(r, CfsTableFieldConst.WPT_CWPT_ORDER)
            };
        }

        /// <summary>
        /// Type holds the detail subtype, which GetSubjectIItems checks against 2. Field holds the
        /// field id column.
        /// </summary>
        private static ManuscriptStyleDetail ReadDetail(IDataRecord r)
        {
            return new ManuscriptStyleDetail
            {
                Id = DaoQuery.Int(r, CfsTableFieldConst.WD_CWPTD_ID),
                ManuscriptStyleId = DaoQuery.Int(r, CfsTableFieldConst.WD_CWPT_ID),
                Type = DaoQuery.Int(r, CfsTableFieldConst.WD_CWPTD_SUBTYPE),
                Code = DaoQuery.Str(r, CfsTableFieldConst.WD_CWPTD_SUBCODE),
                Title = DaoQuery.Str(r, CfsTableFieldConst.WD_CWPTD_SUBTITLE),
                Field = DaoQuery.Str(r, CfsTableFieldConst.WD_FD_ID),
                CalcFormula = DaoQuery.Str(r, CfsTableFieldConst.WD_CWPTD_FORMULA),
                Order = DaoQuery.Str(r, CfsTableFieldConst.WD_CWPTD_ORDER)
            };
        }

        /// <summary>
        /// Details are sorted by their order column in the query.
        /// </summary>
        private static List<ManuscriptStyleDetail> Details(int manuscriptStyleId)
        {
            return DaoQuery.Query("select * from " + CfsTableFieldConst.WptDetailTableName + " where " + CfsTableFieldConst.WD_CWPT_ID + " = :sid order by " +
                CfsTableFieldConst.WD_CWPTD_ORDER, ReadDetail, DaoQuery.Param("sid", manuscriptStyleId));
        }

        /// <summary>
        /// 体系的样式，各带其明细
        /// </summary>
        public List<ManuscriptStyle> GetAllManuscriptStyles(int cldSystemId)
        {
            // Styles come back in order-column order, and each style then costs one more query for
            // its details.
            List<ManuscriptStyle> styles = DaoQuery.Query("select * from " + CfsTableFieldConst.WorkPaperTableTableName + " where " + CfsTableFieldConst.WPT_CCSI_ID +
                " = :sys order by " + CfsTableFieldConst.WPT_CWPT_ORDER, ReadStyle, DaoQuery.Param("sys", cldSystemId));
            foreach (ManuscriptStyle style in styles)
            {
                style.ManuStyleDetails = Details(style.Id);
            }
            return styles;
        }

        /// <summary>
        /// 体系中某个样式的明细行，作为科目项：计算行（类型 2）为按公式的余额计算，其余为科目计算；方向与是否分类取自体系的现行科目。样式不属于该体系时为空。
        /// </summary>
        public List<SubjectItem> GetSubjectIItems(int cldSystemId, int manuscriptStyleId)
        {
            // Checking the owning system first means a style id from another system, or an id with
            // no row, returns an empty list instead of its details.
            object owner = DaoQuery.Scalar("select " + CfsTableFieldConst.WPT_CCSI_ID + " from " + CfsTableFieldConst.WorkPaperTableTableName + " where " +
                CfsTableFieldConst.WPT_CWPT_ID + " = :sid", DaoQuery.Param("sid", manuscriptStyleId));
            if (owner == null || System.Convert.ToInt32(owner) != cldSystemId)
            {
                return new List<SubjectItem>();
            }
            // Subject codes may repeat in the version. Grouping keeps the first subject per code,
            // so building the dictionary does not fail on duplicate keys.
            Dictionary<string, Subject> subjects = new SubjectManager().GetDefaultSubjectVersion(cldSystemId)
                .GroupBy(s => s.SubjectCode).ToDictionary(g => g.Key, g => g.First());
            List<SubjectItem> items = new List<SubjectItem>();
            foreach (ManuscriptStyleDetail detail in Details(manuscriptStyleId))
            {
                Subject subject;
                // A null code is looked up as the empty string. A code with no subject leaves
                // subject null, and the item then defaults to Debit and IsCategory.None.
                subjects.TryGetValue(detail.Code ?? string.Empty, out subject);
                items.Add(new SubjectItem
                {
                    code = detail.Code,
                    name = detail.Title,
                    Field = detail.Field,
                    Formula = detail.CalcFormula,
                    IsCalcType = detail.Type != 2,
                    Direction = subject == null ? DebitCreditDirection.Debit : subject.Direction,
                    IsCategory = subject == null ? IsCategory.None : subject.IsCategory
                });
            }
            return items;
        }
    }
}
