namespace CaltaFen.ROL.UI.Common.Wizard
{
    /// <summary>
    /// Array form of the JSON conversion; the element type is fixed by the caller's type argument.
    /// </summary>
    public interface IJsonstrTypearrayConvert
    {
        /// <summary>
        /// 类型实体数组转为json串
        /// </summary>
        /// <returns></returns>
        string TypeArrayToStr<T>(T[] typeArray);

        /// <summary>
        /// json串转为类型实体数组
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <returns></returns>
        T[] StrToTypeArray<T>(string jsonStr);
    }
}
