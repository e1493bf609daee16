/*
 * Holds process-wide settings for matching fields by title. The static constructor builds a config
 * setting object once and loads the equal-string definitions and the ignored special strings from
 * it. The class exposes both lists read-only. It also supplies a fixed default title threshold of
 * 0.8, which FieldMapingHelper uses when no threshold is passed, and a separately settable
 * FieldTitleMatchSize that starts at 1.0.
 */
using CaltaFen.ROL.Definitions.HistoryFieldLink;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    public class FieldMapServiceLocator
    {
        //合并策略的定义。
        public const FieldMapStrategyEnum MapStrategy = FieldMapStrategyEnum.Title;

        public const string FMDMTableKeyWord = "FMDM";

        #region

        private static HistoryFieldLink.IHistoryFieldMapConfigSetting _fieldMapConfigSettings = null;

        /// <summary>
        /// Jion条件的匹配度默认值。
        /// </summary>
        private static float _fieldTitleMatchSize = 1.0f;
        private static IList<EqualStringsDefine> _allEqualStrings = null;
        private static IList<string> _allIgnoreSpecialString = null;

        /// <summary>
        /// Runs once, before the first static access; if the factory or either getter throws, the
        /// type fails to initialize and every later use of this class throws
        /// TypeInitializationException.
        /// </summary>
        static FieldMapServiceLocator()
        {
            _fieldMapConfigSettings = FieldLinkControllerManagerFactory.CreateHistoryFieldMapConfigSetting();
            _allEqualStrings = _fieldMapConfigSettings.GetAllEqualStrings();
            _allIgnoreSpecialString = _fieldMapConfigSettings.GetAllIgnoreSpecialString();
        }

        /// <summary>
        /// Always returns 0.8; it does not read FieldTitleMatchSize.
        /// </summary>
        public static float GetTitleMatchSize()
        {
            return 0.8f;// maxMatchPoint
        }

        public static float FieldTitleMatchSize
        {
            get { return _fieldTitleMatchSize; }
            set { _fieldTitleMatchSize = value; }
        }

        public static string GetFormulaSechemeTitle()
        {
            return "上年数";
        }

        /// <summary>
        /// Holds the list loaded in the static constructor; it is never reloaded.
        /// </summary>
        public static IList<EqualStringsDefine> AllEqualStrings
        {
            get { return FieldMapServiceLocator._allEqualStrings; }
        }

        public static IList<string> AllIgnoreSpecialString
        {
            get
            {
                return FieldMapServiceLocator._allIgnoreSpecialString;
            }
        }
        #endregion
    }
}
