namespace CaltaFen.ROL.UI.Common.Wizard
{
    /// <summary>
    /// 获取下一步或上一步的步骤数
    /// </summary>
    /// <param name="currentStepNum">当前步骤</param>
    /// <param name="eachStepValues">每一步步骤的值</param>
    /// <param name="isNext">是否为下一步</param>
    /// <returns>步骤数</returns>
    public delegate int GetNextPrevStepNum(int currentStepNum, object[] eachStepValues, bool isNext);
}
