namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    /// <summary>
    /// 手动抵销选择记录的错误类型，值即 CttSIUserControl.ManualCttError 按之提示的编号
    /// </summary>
    public enum ManualCttErrType
    {
        /// <summary>
        /// 单边抵销的选中记录应来源于同一家单位
        /// </summary>
        CompOnlyOne = 0,
        /// <summary>
        /// 单边抵销的选中记录的对方单位信息不一致
        /// </summary>
        DstCompOnlyOne = 1,
        /// <summary>
        /// 手动抵销的记录不应少于两条
        /// </summary>
        NonCttSelectNumIncorrect = 2,
        /// <summary>
        /// 在对方单位区域中选中的记录应来源于同一家单位
        /// </summary>
        DstCompUnify = 5,
        /// <summary>
        /// 对方单位区域选中的记录不符合单位对
        /// </summary>
        SrcCompNoRelation = 6,
        /// <summary>
        /// 本方单位区域选中的记录不符合单位对
        /// </summary>
        DstCompNoRelation = 7,
        /// <summary>
        /// 规则分组里没有设置科目
        /// </summary>
        RuleGroupNotContianSubject = 8,
        /// <summary>
        /// 单边抵销的科目不一致
        /// </summary>
        SubjectCanNotCtt = 9,
        /// <summary>
        /// 对方单位为差额单位的记录不参与生成抵销分录
        /// </summary>
        PbAndPsSelectError = 10,
        /// <summary>
        /// 对方单位为当前合并单位的记录不参与生成抵销分录
        /// </summary>
        CrrCompIsSelected = 11,
    }
}
