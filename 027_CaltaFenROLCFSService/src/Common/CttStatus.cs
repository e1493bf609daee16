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
      /// aduit (frmSingleSIr)
      /// </summary>
      Aduit = 3,
      /// <summary>
      /// confirm (frmManualAdjustCtt)
      /// </summary>
      Confirm = 4,
      /// <summary>
      /// un ctt (CttSIUserControl.2)
      /// </summary>
      UnCtt = 5,
    }
}
