/*
 * Defines the integer codes 0 through 7 for how entity data is updated automatically, with a
 * display string for each. Helpers validate a code, build HTML option markup, and report whether a
 * code allows new entities. Codes are handled as plain ints; CheckEntityUpdateMode enforces the
 * 0–7 range, and GetEntityUpdateModeValueByTask calls it before returning a code.
 */
namespace CaltaFen.ROL.BLL
{
    using System;
    using System.Text;

    /// <summary>
    /// 单位自动更新模式。
    /// </summary>
    public class EntityUpdateMode
    {        
        /// <summary>
        /// 错误更新模式值。
        /// </summary>
        public static readonly int ErrorEntityUpdateMode = -1;

        /// <summary>
        /// 更新模式最小数值
        /// </summary>
        private const int ModeMinValue = 0;

        /// <summary>
        /// 更新模式最大数值
        /// </summary>
        private const int ModeMaxValue = 7;

        /// <summary>
        /// 不允许更新平台单位数据（不是通过JIO新增的时候该模式不允许更新）
        /// </summary>
        internal const int NotUpdateRoEntityInfo = 0;

        /// <summary>
        /// 以平台单位数据为准，修改数据
        /// </summary>
        internal const int UpdateRoEntityInfo = 1;

        /// <summary>
        /// 以平台单位数据为准，新增版本
        /// </summary>
        internal const int AddEntityNewVersion = 2;

        /// <summary>
        /// 仅允许新增网报中不存在的单位单位，不修改原有网报中单位（不能用于测试草案）
        /// </summary>
        internal const int InsertNotExistEntityButNotUpdateExistEntity = 3;

        /// <summary>
        /// 仅仅更新单位但不新增单位
        /// </summary>
        internal const int UpdateExistEntityButNotAddNewEntity = 4;

        /// <summary>
        ///  只更新封面代码，不更新单位
        /// </summary>
        internal const int UpdateFmdmEntityButNotDwEntity = 5;

        /// <summary>
        /// 仅更新业务数据表
        /// </summary>
        internal const int UpdateWithoutFmdmInt = 6;

        /// <summary>
        /// 新增或修改(仅通过JIO新增的)单位，修改平台单位数据
        /// </summary>
        internal const int AddOrUpdateEntity = 7;

		/// <summary>
        /// 不允许更新
        /// </summary>
        public static readonly string NotUpdateRoEntityInfoStr = "不允许更新";

        /// <summary>
        /// 以平台单位数据为准，修改数据
        /// </summary>
        public static readonly string UpdateRoEntityInfoStr = "以平台单位数据为准，修改数据";

        /// <summary>
        /// 以平台单位数据为准，新增版本
        /// </summary>
        public static readonly string AddEntityNewVersionStr = "以平台单位数据为准，新增版本";

        /// <summary>
        /// 仅允许新增网报中不存在的单位
        /// </summary>
        public static readonly string InsertNotExistEntityButNotUpdateExistEntityStr = "仅允许新增网报中不存在的单位";

        /// <summary>
        /// 仅更新但不新增单位
        /// </summary>
        public static readonly string UpdateExistEntityButNotAddNewEntityStr = "仅更新但不新增单位";

        /// <summary>
        /// 仅更新封面代码不更新单位
        /// </summary>
        public static readonly string UpdateFmdmEntityButNotDwEntityStr = "仅更新封面代码不更新单位";

        /// <summary>
        /// 仅更新业务数据表
        /// </summary>
        public static readonly string UpdateWithoutFmdmStr = "仅更新业务数据表";

        /// <summary>
        /// 新增或修改(仅通过JIO新增的)单位
        /// </summary>
        public static readonly string AddOrUpdateEntityStr = "新增或修改(仅通过JIO新增的)单位";

        /// <summary>
        /// 默认单位自动更新模式
        /// </summary>
        public static readonly int DefaultUpdateMode = EntityUpdateMode.NotUpdateRoEntityInfo;

        /// <summary>
        /// 校验单位更新模式是否合法
        /// </summary>
        /// <param name="updateMode">单位更新模式</param>
        public static void CheckEntityUpdateMode(int updateMode)
        {
            // Both bounds are inclusive, so 0 and 7 pass. ErrorEntityUpdateMode (-1) and 8 throw
            // ArgumentException.
            if ((updateMode < EntityUpdateMode.ModeMinValue) || (updateMode > EntityUpdateMode.ModeMaxValue))
            {
                throw new ArgumentException(string.Format("updateModeValue:{0}非法",updateMode));
            }
        }

        /// <summary>
        /// 根据节点，获取单位自动更新模式
        /// </summary>
        /// <param name="updateModeValue">更新模式</param>
        /// <param name="taskId">节点Id</param>
        /// <returns>单位自动更新模式</returns>
        public static int GetEntityUpdateModeValueByTask(int updateModeValue, int taskId)
        {
            // Only a negative taskId is rejected; 0 is accepted.
            if (taskId < 0)
            {
                throw new ArgumentException(string.Format("taskId:{0}非法", taskId));
            }

            CheckEntityUpdateMode(updateModeValue);

            // The mode is returned unchanged once both checks pass; taskId does not change the
            // result.
            return updateModeValue;
        }

        /// <summary>
        /// 根据节点，获取单位自动更新模式下拉菜单
        /// </summary>
        /// <param name="taskId">节点Id</param>
        /// <returns>单位自动更新模式下拉菜单</returns>
        public static string GetEntityUpdateModeSelectContent(int taskId)
        {
            // The initial capacity of 128 is only a starting size; the builder grows as options
            // are appended.
            StringBuilder selectStr = new StringBuilder(128);

            // Only codes 5, 6 and 7 are offered, and 5 is marked as selected. Each option value is
            // the integer code and its text is the matching display string.
            selectStr.Append("<option value='").Append(EntityUpdateMode.UpdateFmdmEntityButNotDwEntity).Append("' selected='selected'>").Append(EntityUpdateMode.UpdateFmdmEntityButNotDwEntityStr).Append("</option>");

            selectStr.Append("<option value='").Append(EntityUpdateMode.UpdateWithoutFmdmInt).Append("'>").Append(EntityUpdateMode.UpdateWithoutFmdmStr).Append("</option>");

            selectStr.Append("<option value='").Append(EntityUpdateMode.AddOrUpdateEntity).Append("'>").Append(EntityUpdateMode.AddOrUpdateEntityStr).Append("</option>");

            // Returns the three option elements joined with no separator and no surrounding select
            // element.
            return selectStr.ToString();
        }

        /// <summary>
        /// 在当前单位自动校验模式是否允许添加新单位
        /// </summary>
        /// <param name="updateEntityMode">单位自动更新模式</param>
        /// <returns>true：可以</returns>
        public static bool CanAddNewEntity(int updateEntityMode)
        {
            // True only for codes 2, 3 and 7. Every other code, including 1 and 4, returns false.
            return (updateEntityMode == (int)EntityUpdateMode.AddEntityNewVersion) || (updateEntityMode == (int)EntityUpdateMode.InsertNotExistEntityButNotUpdateExistEntity) || (updateEntityMode == (int)EntityUpdateMode.AddOrUpdateEntity);
        }
    }
}
