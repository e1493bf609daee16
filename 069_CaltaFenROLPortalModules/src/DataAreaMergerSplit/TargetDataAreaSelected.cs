/*
 * Describes the target data area chosen in the left list and kept in
 * DataAreaParamCache.TargetDataArea: its code and title, and whether it is new or a continued
 * split. All fields stay publicly settable.
 */
namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// 目标数据区域选择
    /// </summary>
    public class TargetDataAreaSelected
    {
        public string Code { set; get; }

        public string Title { set; get; }

        /// <summary>
        /// 是否时新增
        /// </summary>
        public bool IsNew { set; get; }

        /// <summary>
        /// 是否是继续拆分
        /// </summary>
        public bool IsContinue { set; get; }

        public TargetDataAreaSelected(string code, string title, bool isNew, bool isContinue)
        {
            this.Code = code;
            this.IsNew = isNew;
            this.Title = title;
            this.IsContinue = isContinue;
        }
    }
}
