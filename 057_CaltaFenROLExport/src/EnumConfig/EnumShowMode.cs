/*
 * Defines how an enumeration value is shown in the export: as its code, as its caption, or as both
 * joined by " | ". The three modes are singletons with codes 0, 1 and 2, registered in a lookup
 * that resolves codes from data links and config. EnumShowByParam uses code 3 and wraps one of the
 * three, passing content through to it. The static methods also write the [EnumShowMode] and
 * [CodeTitleFormat] ini sections.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Export.EnumConfig
{
    /// <summary>
    /// 枚举显示方式。
    /// </summary>
    internal abstract class EnumShowMode : IEnumShowContent
    {
        #region 字符串常量
        private const string SectionEnumShowType = "[EnumShowMode]";
        private const string EqualStr = "=";
        #endregion

        /// <summary>
        /// 只展示编码（实际值）。
        /// </summary>
        internal static EnumShowMode EnumShowCode;
        internal static EnumShowMode EnumShowTitle;
        internal static EnumShowMode EnumShowCodeTitle;
        /// <summary>
        /// Holds only codes 0, 1 and 2; code 3 of EnumShowByParam is never added.
        /// </summary>
        private static Dictionary<int, EnumShowMode> _allShowModes;

        static EnumShowMode()
        {
            EnumShowCode = new EnumShowCodeMode(0, "显示编码");
            EnumShowTitle = new EnumShowTitleMode(1, "显示含义");
            EnumShowCodeTitle = new EnumShowCodeTitleMode(2, "显示编码和含义");
            _allShowModes = new Dictionary<int, EnumShowMode>();
            _allShowModes.Add(EnumShowCode.ModeCode, EnumShowCode);
            _allShowModes.Add(EnumShowTitle.ModeCode, EnumShowTitle);
            _allShowModes.Add(EnumShowCodeTitle.ModeCode, EnumShowCodeTitle);
        }

        internal static bool TryGetEnumShowMode(int code, out EnumShowMode enumShowMode)
        {
            return _allShowModes.TryGetValue(code, out enumShowMode);
        }

        /// <summary>
        /// Accepts 0 through 3, which adds EnumShowByParam.Code to the three registered codes.
        /// </summary>
        internal static bool IsCodeValidate(int enumShowCode)
        {
            return enumShowCode >= 0 && enumShowCode < 4;
        }

        /// <summary>
        /// Indexes by the style's integer value, so a style outside 0 to 2 throws
        /// KeyNotFoundException.
        /// </summary>
        internal static EnumShowMode GetEnumShowMode(DataLinkEnumStyle dataLinkEnumStyle)
        {
            return _allShowModes[(int)dataLinkEnumStyle];
        }

        /// <summary>
        /// Config code 3 defers to the data link's own mode. Any other code must be registered: 1
        /// gives EnumShowTitle, and 5 throws ArgumentException.
        /// </summary>
        internal static EnumShowMode GetEnumShowMode(int enumShowModeConfig, EnumShowMode dataLinkEnumShowMode)
        {
            if (enumShowModeConfig == EnumShowByParam.Code)
            {
                return dataLinkEnumShowMode;
            }
            EnumShowMode showMode;
            if (!_allShowModes.TryGetValue(enumShowModeConfig, out showMode))
            {
                throw new ArgumentException(string.Format("显示内容方式值【{0}】不合法。", enumShowModeConfig), "enumShowModeConfig");
            }
            return showMode;
        }

        internal static bool ContainShowMode(EnumShowMode showMode)
        {
            return _allShowModes.ContainsKey(showMode.ModeCode);
        }

        /// <summary>
        /// Lists only the registered modes, one code=title line each.
        /// </summary>
        internal static string GetStringInIni()
        {
            StringBuilder sb = new StringBuilder(32);
            sb.Append(SectionEnumShowType).AppendLine();
            foreach (KeyValuePair<int, EnumShowMode> keyValue in _allShowModes)
            {
                sb.Append(keyValue.Key).Append(EqualStr).Append(keyValue.Value.ModeTitle).AppendLine();
            }

            return sb.ToString();
        }

        internal static string GetCodeTitleFormatStrInIni()
        {
            // Describes the layout that EnumShowCodeTitleMode produces.
            const string result = "[CodeTitleFormat]\r\nFormat={编码} | {含义}\r\n";
            return result;
        }

        internal int ModeCode { get; private set; }
        internal string ModeTitle { get; private set; }

        public abstract string GetContent(string enumKey, string enumTitle);

        /// <summary>
        /// Hashes by ModeCode, so modes with equal codes hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ModeCode.GetHashCode();
        }

        protected EnumShowMode(int modeCode, string modeTitle)
        {
            this.ModeTitle = modeTitle;
            this.ModeCode = modeCode;
        }

        private class EnumShowCodeMode : EnumShowMode
        {
            internal EnumShowCodeMode(int modeCode, string modeTitle)
                : base(modeCode, modeTitle)
            { }

            public override string GetContent(string enumKey, string enumTitle)
            {
                return enumKey;
            }
        }

        private class EnumShowTitleMode : EnumShowMode
        {
            internal EnumShowTitleMode(int modeCode, string modeTitle)
                : base(modeCode, modeTitle)
            { }

            public override string GetContent(string enumKey, string enumTitle)
            {
                return enumTitle;
            }
        }


        /// <summary>
        /// 编码继续含义。
        /// </summary>
        private class EnumShowCodeTitleMode : EnumShowMode
        {
            internal EnumShowCodeTitleMode(int modeCode, string modeTitle)
                : base(modeCode, modeTitle)
            { }

            public override string GetContent(string enumKey, string enumTitle)
            {
                // For example, key "A1" and title "Alpha" give "A1 | Alpha".
                return enumKey + " | " + enumTitle;
            }
        }
    }

    /// <summary>
    /// 按参数设置显示。
    /// </summary>
    internal class EnumShowByParam : EnumShowMode
    {
        internal static readonly string Title = "按参数设置显示";
#pragma warning disable 170
        internal static readonly int Code = 3;
#pragma warning restore 170

        private readonly EnumShowMode _mode;
        /// <summary>
        /// Rejects null and any mode whose code is not registered, including another
        /// EnumShowByParam. This keeps the wrapped mode to one with code 0, 1 or 2.
        /// </summary>
        internal EnumShowByParam(EnumShowMode showMode)
            : base(Code, Title)
        {
            if (showMode == null)
            {
                throw new ArgumentException("showMode");
            }
            if (!EnumShowMode.ContainShowMode(showMode))
            {
                throw new ArgumentException("枚举显示方式错误，请选择‘显示编码’，‘显示含义’，‘显示编码和含义’中的一种", "showMode");
            }

            _mode = showMode;
        }

        public override string GetContent(string enumKey, string enumTitle)
        {
            return _mode.GetContent(enumKey, enumTitle);
        }
    }
}
