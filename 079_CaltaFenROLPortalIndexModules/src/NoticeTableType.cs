/*
 * Names data tables as enum members; with default numbering qt_CharacterNotice is 0 and
 * qt_LayoutScheme is 1.
 */
namespace CaltaFen.ROL.PortalIndexModules
{
	/// <summary>
	/// 数据表类型.
	/// </summary>
	public enum NoticeTableType
	{
        qt_CharacterNotice,
		qt_LayoutScheme,
        qt_LayoutSchemeWindowProperty,
        qt_LayoutSchemeProperty,
        qt_FileDataDownLoad,
        /// <summary>
        /// 与人物相关的应用表
        /// </summary>
        qt_CharacterInModule
	}
}
