namespace CaltaFen.ROL.Survey.Topic
{
    /// <summary>
    /// 主要用来统计OLAP实体
    /// </summary>
    public interface IText
    {
        #region 实时点
        /// <summary>
        /// 维名称 
        /// </summary>
        /// <returns>维名称 </returns>
        string GetDimensionName();

        /// <summary>
        /// dataLink实时Id
        /// </summary>
        /// <returns>dataLink实时Id</returns>
        int GetDataLinkId();
        #endregion
    }
}
