namespace CaltaFen.ROL.Query.DataAccess.Common
{
    /// <summary>
    /// 钻取的一层；DigInfo.DigDefines 按钻取次序排列。
    /// </summary>
    public class DigDefine
    {
    }
}
