using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体表数据校核条件：本年度任务与被核查的上年度任务、两者的实体视图和公共选项
    /// </summary>
    [Serializable]
    public class EntityCheckUpCondition
    {
        /// <summary>
        /// 本年度任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 时期
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 被核查的（上年度）任务ID
        /// </summary>
        public int CheckTask { get; set; }

        /// <summary>
        /// 本年度任务
        /// </summary>
        public TaskDefine CurrentYTask { get; set; }

        /// <summary>
        /// 上年度任务
        /// </summary>
        public TaskDefine LastYTask { get; set; }

        /// <summary>
        /// 本年度核查表的视图
        /// </summary>
        public EntityViewDefine CurrentEntityView { get; set; }

        /// <summary>
        /// 上年度核查表的视图
        /// </summary>
        public EntityViewDefine LastYEntityView { get; set; }

        /// <summary>
        /// 上年度核查表的表名
        /// </summary>
        public string CheckTableName { get; set; }

        /// <summary>
        /// 公共选项
        /// </summary>
        public EntityCheckUpPublic PublicOption { get; set; }
    }
}
