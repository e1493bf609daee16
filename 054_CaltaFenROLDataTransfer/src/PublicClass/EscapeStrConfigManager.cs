/*
 * Hands out one shared IEscapeStrConfig per flag: false yields an EscapeStrConfigBase and true an
 * EscapeStrConfigWithReplace. Each instance is created on first request, kept in a static field
 * and starts with no rules, so ReOpenIniFile on it affects every caller.
 */
namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    public class EscapeStrConfigManager
    {
        private static IEscapeStrConfig _escapeStrConfig = null;
        private static IEscapeStrConfig _escapeStrConfigReplace = null;
        /// <summary>
        /// 获取是否是替换的一个转义的实体
        /// </summary>
        public static IEscapeStrConfig NewInstance(bool isReplace)
        {
            if (!isReplace)
            {
                if (_escapeStrConfig == null)
                {
                    _escapeStrConfig = new EscapeStrConfigBase();
                }
                return _escapeStrConfig;
            }
            else
            {
                if (_escapeStrConfigReplace == null)
                {
                    _escapeStrConfigReplace = new EscapeStrConfigWithReplace();
                }
                return _escapeStrConfigReplace;
            }
        }
    }
}
