using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Storage contract for field definitions. Codes are meant to be unique, while titles may
    /// repeat.
    /// </summary>
    internal interface IFieldDAO
    {
        /// <summary>
        /// 新增数据项定义
        /// </summary>
        /// <returns>新增加的数据项的ID</returns>
        int InsertField(FieldDefine fieldDefine);

        /// <summary>
        /// 修改数据项定义
        /// </summary>
        /// <param name="fieldDefine"></param>
        void UpdateField(FieldDefine fieldDefine);

        /// <summary>
        /// 交换两个数据项之间的排序标记
        /// </summary>
        /// <param name="fieldId1"></param>
        /// <param name="fieldId2"></param>
        void ExchangeField(int fieldId1, int fieldId2);

        /// <summary>
        /// 删除数据项
        /// </summary>
        /// <param name="fieldId">数据项ID</param>
        void DelField(int fieldId);
        /// <summary>
        /// Removes references to the given field, as distinct from DelField, which deletes the
        /// field itself.
        /// </summary>
        void RemoveReferFieldById(int fieldId);

        /// <summary>
        /// 删除表下的所有数据项
        /// </summary>
        /// <param name="tableId">数据表ID</param>
        void DelFieldByTable(int tableId);

        /// <summary>
        /// Deletes every field definition that belongs to the given task.
        /// </summary>
        void DelFieldByTask(int taskId);

        /// <summary>
        /// 删除数据项分组下的所有数据项
        /// </summary>
        /// <param name="groupId"></param>
        void DelFieldByGroup(int groupId);

        /// <summary>
        /// 获取指定数据项编码的定义列表(应仅为一个)
        /// </summary>
        /// <param name="fieldCode">数据项编码</param>
        List<FieldDefine> GetFieldByCode(string fieldCode);

        /// <summary>
        /// 获取指定数据项标题的定义列表(应存在重复)
        /// </summary>
        /// <param name="fieldTitle">数据项标题</param>
        List<FieldDefine> GetFieldByTitle(string fieldTitle);

        /// <summary>
        /// 获取表单下的数据项列表
        /// </summary>
        /// <param name="formId"></param>
        List<FieldDefine> GetFieldsByForm(int formId);

        /// <summary>
        ///获取指定数据表中指定数据项编码的定义
        /// </summary>
        /// <param name="fieldCode">数据项编码</param>
        /// <param name="tableId">所属数据表ID</param>
        FieldDefine GetFieldByCodeFormTable(string fieldCode, int tableId);

        /// <summary>
        /// 获取表下的所有数据项
        /// </summary>
        /// <param name="tableId">数据表ID</param>
        List<FieldDefine> GetFieldByTable(int tableId);

        /// <summary>
        /// 获取指定表、指定数据类型的数据项集合
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        List<FieldDefine> GetAllFieldsInTableByFieldType(int tableId ,int fieldType);

        /// <summary>
        /// 获取多个表下的所有数据项
        /// </summary>
        /// <param name="tableIds"></param>
        /// <returns></returns>
        List<FieldDefine> GetFieldByTables(int[] tableIds);

        /// <summary>
        /// 通过ID检索数据项
        /// </summary>
        /// <param name="fieldId"></param>
        FieldDefine GetFieldById(int fieldId);

        /// <summary>
        /// 获取多个数据项的定义列表
        /// </summary>
        /// <param name="fieldIds"></param>
        List<FieldDefine> GetFieldByIds(int[] fieldIds);

        /// <summary>
        ///  获取所有数据项的定义列表
        /// </summary>
        List<FieldDefine> GetAllField();

        /// <summary>
        /// 获取所有数据项的code的列表
        /// </summary>
        /// <returns></returns>
        List<string> GetAllFieldCodes();

        /// <summary>
        /// 根据Code获取ID列表
        /// </summary>
        /// <param name="fieldCode"></param>
        /// <returns></returns>
        List<int> GetFieldIdsByCode(string fieldCode);

        /// <summary>
        /// 获取指定数据类型的ID列表
        /// </summary>
        /// <param name="valueType"></param>
        /// <returns></returns>
        List<int> GetFieldsIdByFieldValueType(FieldValueType valueType);

        /// <summary>
        /// 获取指定数据类型的数据项集合
        /// </summary>
        /// <param name="valueType"></param>
        /// <returns></returns>
        List<FieldDefine> GetFieldsByFieldValueType(FieldValueType valueType);

        /// <summary>
        ///  引用类型：(1) BeBaseData =>
        ///  base | Select ID From DC_Entity1          
        ///  其中的DC_Entity1是基础数据表的名称
        ///  (2) 　BeEnum => 
        ///  enum | Select ID From DC_EnumSet* 
        ///  其中的DC_EnumSet*中的*是此数据项在枚举表中的ID
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        List<FieldDefine> GetReferencedFieldByField(FieldDefine field);

        /// <summary>
        /// 获取指定服务器下的所有任务涉及的数据项
        /// </summary>
        /// <param name="servers"></param>
        /// <returns></returns>
        List<FieldDefine> GetAllFieldDefineByServer(List<Server> servers);
    }
}
