namespace CaltaFen.ROL.Query.Common
{
    /// <summary>
    /// 比较时调用的函数
    /// </summary>
    public delegate int CompareNodeDL(LevelNode n1,LevelNode n2);
}
