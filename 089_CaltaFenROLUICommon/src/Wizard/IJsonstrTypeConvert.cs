namespace CaltaFen.ROL.UI.Common.Wizard
{
    /// <summary>
    /// Round-trips an entity through a JSON string; StrToType returns a new instance rather than
    /// filling this one.
    /// </summary>
    public interface IJsonstrTypeConvert
    {
        /// <summary>
        /// 类型实体转为json串
        /// </summary>
        /// <returns></returns>
        string TypeToStr();

        /// <summary>
        /// json串转为类型实体
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <returns></returns>
        IJsonstrTypeConvert StrToType(string jsonStr);
    }
}
