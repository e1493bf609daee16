namespace CaltaFen.ROL.UI.Common.Wizard
{
    /// <summary>
    /// 获取指定的步骤是否已经发生改变
    /// </summary>
    /// <param name="newValue">新值</param>
    /// <param name="oldValue">原值</param>
    /// <param name="stepNum">步骤数</param>
    /// <returns>true:没有变化，false:发生了变化</returns>
    public delegate bool ResultObjectEquals(object newValue,
                                                    object oldValue, 
                                                    int stepNum);
}
