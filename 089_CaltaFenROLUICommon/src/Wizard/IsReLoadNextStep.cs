namespace CaltaFen.ROL.UI.Common.Wizard
{
	/// <summary>
	/// 判断方法层是否要重加载下一步
	/// </summary>
	/// <param name="nextStepNum">下一步的步骤数</param>
	/// <param name="isStepChanged">方法层提交onNext时，判断该步骤的结果（即tempObject）是否发生改变</param>
	/// <param name="isEachStepLoaded">每个步骤是否已经加载过</param>
	/// <returns>如果重加载，返回true,否则返回false</returns>
    public delegate bool IsReLoadNextStep(int nextStepNum, bool[] isStepChanged, bool[] isEachStepLoaded);
}
