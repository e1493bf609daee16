namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 审核运算进度窗口（ProcessCtrl）的执行方式，放在域的 UserState["CreateType"] 中。
    /// </summary>
    public static class CheckRunType
    {
        // value chosen here: distinct from the check wizard's 0 (ManagerForm.OnPopProcess)
        /// <summary>运算</summary>
        public const int CALCULATE = 1;
    }
}
