namespace CaltaFen.ROL.Client.DefinitionWSImpl
{
    /// <summary>
    /// Timeout values in milliseconds, as used by the ASMX proxy Timeout: 7200000 ms is 2 hours for
    /// publishing and 100000 ms is 100 seconds for ordinary calls.
    /// </summary>
    internal class DefinitionWsConst
    {
        /// <summary>
        /// 公布超时
        /// </summary>
        public const int PublishOutTime = 7200000;

        /// <summary>
        /// 一般超时
        /// </summary>
        public const int CommonOutTime = 100000;
    }
}
