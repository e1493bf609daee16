namespace CaltaFen.ROL.DataTransfer.AscParamMap
{
    /// <summary>
    /// Maps entity codes both ways; check HasMap first, as without a mapping every lookup may fail.
    /// </summary>
    internal interface IAsiEntityMap
    {
        /// <summary>
        /// 尝试根据链接转发IIC的jqrn实体编码，得到Asc的实体编码
        /// </summary>
        /// <param name="jqrnEntityKey"></param>
        /// <param name="ascEntityKey"></param>
        /// <returns></returns>
        bool TryGetAscEntityKeyByJqrnEntityKey(string jqrnEntityKey, out string ascEntityKey);

        /// <summary>
        /// 尝试根据Asc的实体编码，得到IIC的jqrn实体编码
        /// </summary>
        /// <param name="ascEntityKey"></param>
        /// <param name="jqrnEntityKey"></param>
        /// <returns></returns>
        bool TryGetJqrnEntityKeyByAscEntityKey(string ascEntityKey, out string jqrnEntityKey);

        /// <summary>
        /// 是否进行了输入的映射设置。
        /// </summary>
        bool HasMap { get; }

    }
}
