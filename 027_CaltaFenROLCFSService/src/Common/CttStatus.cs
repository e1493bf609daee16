namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 未抵销科目
    /// </summary>
    public enum CttStatus
    {
      /// <summary>
      /// Values are explicit, so they can be stored safely; Middle is 2.
      /// </summary>
      UnCtted=0,
      Ctted=1,
      Middle=2,
      /// <summary>
      /// Aduit: the value frmSingleSI.GetDetailInfo uses.
      /// </summary>
      Aduit = 3,
      /// <summary>
      /// Confirm: the value frmManualAdjustCtt.GetCommonCldModelList uses.
      /// </summary>
      Confirm = 4,
      /// <summary>
      /// Un ctt: the value CttSIUserControl.tsrDelete_Click uses.
      /// </summary>
      UnCtt = 5,
      /// <summary>
      /// 未审核：frmInputAdjust 新生成的分录
      /// </summary>
      未审核 = 6, // value chosen here: next free value after UnCtt
    }
}
