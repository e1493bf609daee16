/*
 * Declares one parameterless method that produces a version title.
 */
namespace CaltaFen.ROL.DataAccess.Versions
{
    public interface IVersionTitleGenerate 
    {
        /// <summary>
        /// 获取版本名称
        /// </summary>
        string GetVersionTitle();
    }
}
