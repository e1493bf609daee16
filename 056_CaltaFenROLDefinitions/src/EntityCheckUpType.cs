namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体检查中判断行类型的条件。
    /// </summary>
    public enum EntityCheckUpType
    {
        /// <summary>
        /// 增减性
        /// </summary>
        Increase = 1,
        /// <summary>
        /// 无增减性，不包含上年数不存在的行
        /// </summary>
        Decrease = 2,
        /// <summary>
        /// 无重复的统计代码
        /// </summary>
        SameSnCode =3,
        /// <summary>
        /// 统计代码为空
        /// </summary>
        NullSnCode = 4,
        /// <summary>
        /// 统计代码的数据是否之前存在（是否包含新增的行）
        /// </summary>
        SnCodeNonExist = 5,
        /// <summary>
        /// 无重复的实体名称
        /// </summary>
        ZjSameEntityName = 6,
        /// <summary>
        /// 无重复的实体代码
        /// </summary>
        ZjSameEntityCode = 7,
        /// <summary>
        /// 所有增加的行必须填写上年数
        /// </summary>
        IncreaseHaveSndm = 8,
        /// <summary>
        /// Add: the value EntityCheckUpRecordDao.GetErrorDesc and EntityCheckUpRecordDao.EntityCheckUp use.
        /// </summary>
        Add = 9,
        /// <summary>
        /// Existed ydm: the value EntityCheckUpRecordDao.EntityCheckUp and EntityCheckUpRecordDao.InitEntityCheckUpRecordObj use.
        /// </summary>
        ExistedYDM = 10,
        /// <summary>
        /// Exit: the value EntityCheckUpRecordDao.EntityCheckUp and EntityCheckUpRecordDao.InitEntityCheckUpRecordObj use.
        /// </summary>
        Exit = 11,
        /// <summary>
        /// Invariant: the value EntityCheckUpRuntimeManager.AnalysisEntityCheckUpRecord uses.
        /// </summary>
        Invariant = 12,
        /// <summary>
        /// Not existed ydm: the value EntityCheckUpRecordDao.GetErrorDesc and EntityCheckUpRecordDao.EntityCheckUp use.
        /// </summary>
        NotExistedYDM = 13,
        /// <summary>
        /// Not existed ydm2: the value EntityCheckUpRecordDao.GetErrorDesc and EntityCheckUpRecordDao.EntityCheckUp use.
        /// </summary>
        NotExistedYDM2 = 14,
        /// <summary>
        /// Not found ydm: the value EntityCheckUpRecordDao.GetErrorDesc and EntityCheckUpRecordDao.EntityCheckUp use.
        /// </summary>
        NotFoundYDM = 15,
        /// <summary>
        /// Same dw: the value EntityCheckUpRecordDao.EntityCheckUp and EntityCheckUpRecordDao.InitEntityCheckUpRecordObj use.
        /// </summary>
        SameDW = 16,
    }
}
