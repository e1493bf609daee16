/*
 * Eight byte-sized update modes numbered 0 to 7 in declared order, with NotUpdateRoEntityInfo as
 * 0, the default value.
 */
namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 实体更新模式
    /// </summary>
    public enum EntityUpdateModeEnum : byte
    {
        NotUpdateRoEntityInfo = 0,
        UpdateRoEntityInfo,
        AddEntityNewVersion,
        InsertNotExistEntityButNotUpdateExistEntity,
        UpdateExistEntityButNotAddNewEntity,
        UpdateFmdmEntityButNotDwEntity,
        UpdateWithoutFmdm,
        AddOrUpdateEntity
    }
}
