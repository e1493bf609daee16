namespace CaltaFen.ROL.UI.Common.Mapping
{
    /// <summary>
    /// Each method saves one kind of mapping from a path. errorMsg carries either the success
    /// message or the list of failed records, so read it whatever the result.
    /// </summary>
    public interface ISaveMapping
    {
        /// <summary>
        /// 保存科目映射关系
        /// </summary>
        /// <param name="fieldPath">科目路径</param>
        /// <param name="errorMsg">保存成功返回对应消息,保存失败返回失败记录</param>
        /// <returns>成功为true,不成功为false</returns>
        bool SaveFieldToDb(string fieldPath, out string errorMsg);

        /// <summary>
        /// 保存单位映射关系
        /// </summary>
        /// <param name="entityPath">单位路径</param>
        /// <param name="errorMsg">保存成功返回对应消息,保存失败返回失败记录</param>
        /// <returns>成功为true,不成功为false</returns>
        bool SaveEntityToDb(string entityPath, out string errorMsg);

        /// <summary>
        /// 保存表样映射关系
        /// </summary>
        /// <param name="formPath">表样路径</param>
        /// <param name="errorMsg">保存成功返回对应消息,保存失败返回失败记录</param>
        /// <returns>成功为true,不成功为false</returns>
        bool SaveFormToDb(string formPath, out string errorMsg);

        /// <summary>
        /// 保存公式映射关系
        /// </summary>
        /// <param name="formulaPath">取数公式路径</param>
        /// <param name="errorMsg">保存成功返回对应消息,保存失败返回失败记录</param>
        /// <returns>成功为true,不成功为false</returns>
        bool SaveFormulaToDb(string formulaPath, out string errorMsg);

        /// <summary>
        /// 保存时期映射关系
        /// </summary>
        /// <param name="periodPath">日期路径</param>
        /// <param name="errorMsg">保存成功返回对应消息,保存失败返回失败记录</param>
        /// <returns>成功为true,不成功为false</returns>
        bool SavePeriodToDb(string periodPath, out string errorMsg);
    }

}
