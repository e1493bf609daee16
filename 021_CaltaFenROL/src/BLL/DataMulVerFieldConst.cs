namespace CaltaFen.ROL.BLL {
    /// <summary>
    /// Column, table and message constants shared by the version and increment helpers. Being
    /// const, they are compiled into the calling code, so callers need rebuilding after a change.
    /// </summary>
    public class DataMulVerFieldConst {

        /// <summary>
        /// SQL 常量参数
        /// </summary>
        public const string SQL_PARAM_MARK = ":";

        #region 数据版本表常量
        /// <summary>
        /// 数据版本表序列名称
        /// </summary>
        public const string DATA_MULTI_VER_SEQ_NAME = "SEQ_DATAMULTIVERSION";

        /// <summary>
        /// 数据版本表触发器名称
        /// </summary>
        public const string DATA_MULTI_VER_TRI_NAME = "TRG_SYS_DATAVERSION";

        /// <summary>
        /// 数据版本表名称
        /// </summary>
        public const string DATA_VER_TABLE = "SYS_DATAVERSION";

        /// <summary>
        /// 版本ID
        /// </summary>
        public const string Version_Id = "VERSION_ID";

        /// <summary>
        /// 任务ID
        /// </summary>
        public const string Task_Id = "TASK_ID";

        /// <summary>
        /// 数据区域编码
        /// </summary>
        public const string DataArea_Code = "DATA_AREA_CODE";

        /// <summary>
        /// 主关键字组合
        /// </summary>
        public const string Master_Keys = "MASTET_KEYS";

        /// <summary>
        /// 版本索引
        /// </summary>
        public const string Version_Index = "VERSION_INDEX";

        /// <summary>
        /// 版本时间
        /// </summary>
        public const string Version_Time = "VERSION_TIME";

        /// <summary>
        /// 版本备注
        /// </summary>
        public const string Version_Title = "VERSION_TITLE";
        /// <summary>
        /// 更新时间
        /// </summary>
        public const string Update_Time = "UPDATETIME";
        #endregion

        /// <summary>
        /// 保存数据版本出错
        /// </summary>
        public const string Error_On_Saving_Data_Version_Data = "保存数据版本表记录时出错，\r\n出错信息为：";
        
        
        #region 固定表处理

        /// <summary>
        /// 数据增量表触发器名称
        /// </summary>
        public const string FIXED_DATA_TRI_NAME = "TRG_SYS_FIXEDDATAINCREMENT";

        /// <summary>
        /// 数据增量表名称
        /// </summary>
        public const string FIXED_DATA_INCREMENT = "SYS_FIXEDDATAINCREMENT";

        /// <summary>
        /// 表单ID
        /// </summary>
        public const string Form_Id = "FORM_ID";

        /// <summary>
        /// 数据链接ID
        /// </summary>
        public const string Data_Link_Id = "DATALINK_ID";

        /// <summary>
        /// 维度数据
        /// </summary>
        public const string Dimension_Data = "DIMENSION_DATA";

        /// <summary>
        /// 指标数据
        /// </summary>
        public const string Original_Data = "ORIGINAL_DATA";

        /// <summary>
        /// 辅助数据
        /// </summary>
        public const string Desc_Data = "DESC_DATA";

        /// <summary>
        /// 数据来自于的版本
        /// </summary>
        public const string Data_From_VerId = "DATA_FROM_VERID";
        #endregion

        /// <summary>
        /// 保存固定表增量数据出错
        /// </summary>
        public const string Error_On_Saving_Fixed_Table_Increment_Data = "保存固定表增量记录时出错，\r\n出错信息为：";

        #region 浮动表处理

        /// <summary>
        /// 数据增量表触发器名称
        /// </summary>
        public const string FLOAT_DATA_TRI_NAME = "TRG_SYS_FLOATDATAINCREMENT";

        /// <summary>
        /// 数据增量表名称
        /// </summary>
        public const string FLOAT_DATA_INCREMENT = "SYS_FLOATDATAINCREMENT";

        /// <summary>
        /// 数据区域ID
        /// </summary>
        public const string Data_Region_Id = "DATAREGION_ID";
 
        /// <summary>
        /// 浮动数据行主键组
        /// </summary>
        public const string Row_Keys = "ROW_KEYS";

        /// <summary>
        /// 操作类型（增删改）
        /// </summary>
        public const string Operate_Type = "OPERATE_TYPE";
 
        #endregion

        /// <summary>
        /// 保存浮动表增量数据出错
        /// </summary>
        public const string Error_On_Saving_Float_Data_Increment_Data = "保存浮动表增量记录时出错，\r\n出错信息为：";

    }
}
