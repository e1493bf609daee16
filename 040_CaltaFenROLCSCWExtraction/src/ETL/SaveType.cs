namespace CaltaFen.ROL.CS.CWExtraction.ETL
{
    /// <summary>
    /// 保存类型
    /// </summary>
    public enum SaveType
    {
        Add,
        Delete
    }
}
