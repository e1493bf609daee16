/*
 * Holds the server-side description of an upload (root info, storage tables with their fields,
 * entities and constraints) and reshapes the table list before it is written out. Callers fill the
 * public fields, then call CreateEachTable, which marks primary-key fields, adds primary keys a
 * table lacks, and places a unit storage table from GetDwTableDefine at index 0 and, when the
 * cover table is absent, a cover table at index 1. SaveToFile accepts the cache only after that
 * call and writes it as a comma-separated text file. Table and field definitions come from a
 * per-instance runtime controller and from XmlDataTransform helpers.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using System.Linq;

namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 服务端指标、实体数据的缓存
    /// </summary>
    public class ServerXmlCach : IDisposable
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId;

        /// <summary>
        /// 根节点信息
        /// </summary>
        public ServerRootInfo RootInfo;

        /// <summary>
        /// 封面代码
        /// </summary>
        public string FmdmCode;

        /// <summary>
        /// 存储表信息列表
        /// </summary>
        public List<ServerTableInfo> TableInfos;

        /// <summary>
        /// 实体信息列表
        /// </summary>
        public List<ServerEntityInfo> EntityInfos;

        /// <summary>
        /// Builds a new list on every read, one DWZDM value per entity in EntityInfos order;
        /// EntityInfos must be assigned first.
        /// </summary>
        public List<string> EntityKeys
        {
            get
            {
                List<string> entityKeys = new List<string>();
                foreach (ServerEntityInfo entity in EntityInfos)
                {
                    entityKeys.Add(entity.DWZDM);
                }
                return entityKeys;
            }
        }

        /// <summary>
        /// 实体约束
        /// </summary>
        public ServerEntityConstraint EntityConstraint;

        /// <summary>
        /// 存储表约束
        /// </summary>
        public ServerTableConstraintImpl TableConstraint;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fmdmCode">封面代码</param>
        public ServerXmlCach(string fmdmCode)
        {
            // Only stores the cover table code; TaskId, TableInfos and the other public fields
            // must be assigned before CreateEachTable.
            _fmdmCode = fmdmCode;
        }

        /// <summary>
        /// 构建每张存储表
        /// </summary>
        /// <param name="rolContext">context</param>
        public void CreateEachTable(IContext rolContext)
        {
            // With no table list nothing is reshaped and _isCachIntegrity stays false, so
            // SaveToFile will refuse this cache.
            if (TableInfos == null)
                return;

            bool isSetted = false;
            bool isContainsFm = false;
            List<int> dwInfoIndexes = new List<int>(1);

            // Records the index of every uploaded table whose code equals the unit table's code;
            // there can be several.
            TableDefine dwTableDef = XmlDataTransform.GetDwTableDefine(TaskId, rolContext);
            ServerTableInfo dwTableInfo = null;
            for (int i = 0, l = TableInfos.Count; i < l; i++)
            {
                ServerTableInfo tableInfo = TableInfos[i];
                if (tableInfo.Code == dwTableDef.Code)
                {
                    dwInfoIndexes.Add(i);
                }
            }

            // If the upload already contains unit tables, they are merged into one rebuilt table
            // and removed from TableInfos here, before the loop below enumerates the list.
            if (dwInfoIndexes.Count > 0)
            {
                isSetted = true;
                dwTableInfo = CreateDwTable(rolContext, TableInfos, dwInfoIndexes);
            }

            foreach (ServerTableInfo tableInfo in TableInfos)
            {

                // Taken only when no uploaded table matched; the full unit table is built once, on
                // the first pass. Because this sits inside the loop, an empty TableInfos gets no
                // unit table.
                if (!isSetted)
                {
                    isSetted = true;
                    dwTableInfo = CreateDwTable(rolContext);
                }

                if (tableInfo.Code == _fmdmCode)
                {
                    isContainsFm = true;
                }

                char[] primaryFormat = new char[] { ';' };
                // Primary lists codes separated by ';' with empty parts dropped, e.g. "A;B;" gives
                // {A, B}; a repeated code makes the dictionary Add throw.
                string[] primaryKeys = tableInfo.Primary.Split(primaryFormat, StringSplitOptions.RemoveEmptyEntries);
                Dictionary<string, int> primaryCollection = new Dictionary<string, int>(primaryKeys.Length);
                foreach (string primaryKey in primaryKeys)
                {
                    primaryCollection.Add(primaryKey, 0);
                }

                foreach (ServerFieldInfo fieldInfo in tableInfo.Fields)
                {
                    // Related fields are matched by the code taken from their relation full name,
                    // others by their own code; each match is marked primary and removed from the
                    // set, so e.g. Primary "A;B" with fields A and C leaves B as a lost key.
                    string fieldCode = fieldInfo.HasRelation ? ClientFieldInfoImpl.GetFieldCode(fieldInfo.RelationFieldFullName) : fieldInfo.FieldCode;
                    //主键

                    if (primaryCollection.Count != 0 && primaryCollection.ContainsKey(fieldCode))
                    {
                        fieldInfo.IsPrimary = true;
                        primaryCollection.Remove(fieldCode);
                    }
                }

                //判断是否有遗失的主键
                if (primaryCollection.Count != 0)
                {
                    // Keys still left have no field in the upload and are added from the task's
                    // definitions.
                    InsertLostField(primaryCollection.Keys.ToList(), tableInfo.Code, tableInfo);
                }
            }

            if (dwTableInfo != null)
            {
                // Inserted after the loop so the unit table is not itself checked for primary
                // keys; it ends up first in the list.
                TableInfos.Insert(0, dwTableInfo);
            }

            // The cover table is added only when no table had its code, at index 1 directly after
            // the unit table at 0.
            if (!isContainsFm && !string.IsNullOrEmpty(_fmdmCode))
            {
                ServerTableInfo fmInfo = CreateFmdmTable();
                this.TableInfos.Insert(1, fmInfo);
            }

            // Marks the cache complete; SaveToFile checks this flag.
            this._isCachIntegrity = true;
        }

        /// <summary>
        /// 插入遗失的主键指标
        /// </summary>
        /// <param name="lostKeys"></param>
        /// <param name="tableCode"></param>
        private void InsertLostField(List<string> lostKeys,string tableCode,ServerTableInfo tableInfo)
        {
            // Each lost key is looked up as a field definition in this table and turned into a
            // field marked primary.
            TableDefine tableDefine = Controller.QueryTableDefineByCodeInTask(TaskId, tableCode);


            int i = 0;
            foreach(string key in lostKeys)
            {
                FieldDefine fieldDefine = Controller.QueryFieldByCodeInTable(key, tableDefine.ID);
                ServerFieldInfo fieldInfo = new ServerFieldInfo(fieldDefine.Code, tableCode, null,
                    tableCode, fieldDefine.Title, fieldDefine.FieldName,
                    fieldDefine.Size, TypeTransform.FieldTypeToDbType(fieldDefine.Type),
                    fieldDefine.GlobalUnique, fieldDefine.Nullable, fieldDefine.Size.ToString(), fieldDefine.DefaultValue);

                // Inserted at positions 0, 1, 2… so lost keys lead the field list in the order
                // given, e.g. keys [B, D] on fields [A, C] give [B, D, A, C].
                tableInfo.Fields.Insert(i, fieldInfo);

                fieldInfo.IsPrimary = true;

                i++;
            }
        }

        /// <summary>
        /// 创建单位代码的存储表（全量）
        /// </summary>
        /// <returns></returns>
        private ServerTableInfo CreateDwTable(IContext rolContext)
        {
            // Used when the upload has no unit table: every non-temporary field definition of the
            // unit table becomes a field, in the controller's order; a null field collection makes
            // the method return null.
            ServerTableInfo dwTableInfo;
            TableDefine dwTableDef =  AddPropertyToDwInfo(rolContext, out dwTableInfo);

            ICollection<FieldDefine> fieldDefCollection = Controller.GetAllFieldsInTable(dwTableDef.ID);
            if (fieldDefCollection == null)
                return null;

            foreach (FieldDefine fieldDef in fieldDefCollection)
            {
                if (!fieldDef.Temporary)
                {
                    ServerFieldInfo fieldInfo = new ServerFieldInfo(fieldDef.Code, dwTableDef.Code, null, dwTableDef.Code, fieldDef.Title, fieldDef.FieldName,
                        fieldDef.Size, TypeTransform.FieldTypeToDbType(fieldDef.Type),
                        fieldDef.GlobalUnique, fieldDef.Nullable, fieldDef.Size.ToString(), fieldDef.DefaultValue);

                    dwTableInfo.Fields.Add(fieldInfo);
                }
            }

            return dwTableInfo;
        }

        /// <summary>
        /// Shared by both CreateDwTable overloads: fetches the unit table definition, throws when
        /// there is none, and creates the empty table info with the business-key codes joined by
        /// ';' as its primary list and UpLoadFormType.Compose.
        /// </summary>
        private TableDefine AddPropertyToDwInfo(IContext rolContext, out ServerTableInfo dwTableInfo)
        {
            TableDefine dwTableDef = XmlDataTransform.GetDwTableDefine(TaskId, rolContext);
            if (dwTableDef == null)
            {
                throw new DataUpDownLoadException("没有单位这张存储表");
            }
            string[] bizCodes = XmlDataTransform.GetTableBizKeyCode(dwTableDef.Code, TaskId);
            //创建单位的存储表信息，既将单位指标和主健指标信息放到一张表中。
            dwTableInfo = new ServerTableInfo(dwTableDef.Code,
                string.Join(";", bizCodes), dwTableDef.TableName, dwTableDef.TableName,
                "", UpLoadFormType.Compose);
            return dwTableDef;
        }

        /// <summary>
        /// 重新创建单位代码的存储表（仅含有新增的指标）
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="serverTableInfos">存储表集合</param>
        /// <param name="dwIndexes">单位指标所在表的集合</param>
        /// <returns></returns>
        private ServerTableInfo CreateDwTable(IContext rolContext, List<ServerTableInfo> serverTableInfos, List<int> dwIndexes)
        {

            // Merges the uploaded unit tables at dwIndexes into one table whose fields follow the
            // definition order.
            ServerTableInfo dwTableInfo;
            TableDefine dwTableDef = AddPropertyToDwInfo(rolContext, out dwTableInfo);

            ICollection<FieldDefine> fieldDefCollection = Controller.GetAllFieldsInTable(dwTableDef.ID);
            if (fieldDefCollection == null)
            {
                return null;
            }

            Dictionary<int, ServerFieldInfo> dwFieldDictionary = new Dictionary<int, ServerFieldInfo>();
            //提取从单位指标表中取出与现在的单位存储表相同的指标。
            foreach (int i in dwIndexes)
            {
                if (serverTableInfos[i].Fields != null)
                {
                    foreach (ServerFieldInfo fieldInfo in serverTableInfos[i].Fields)
                    {
                        // Each uploaded field is resolved to its definition by full name; the
                        // first field seen for a definition ID is kept and later ones with the
                        // same ID are dropped.
                        FieldDefine fieldDefine = XmlDataTransform.GetFieldDefineByFullName(rolContext, fieldInfo.ToStringByEqual(), TaskId);
                        if (!dwFieldDictionary.ContainsKey(fieldDefine.ID))
                        {
                            dwFieldDictionary.Add(fieldDefine.ID, fieldInfo);
                        }
                    }
                }
            }

            //开始检测
            foreach (FieldDefine fieldDef in fieldDefCollection)
            {
                // A definition with an uploaded field takes that field and removes it from the
                // dictionary; others get a new field built from the definition, so the result
                // covers every non-temporary definition.
                if (!fieldDef.Temporary)
                {
                    ServerFieldInfo fieldInfo = new ServerFieldInfo(fieldDef.Code, dwTableDef.Code, null, dwTableDef.Code, fieldDef.Title, fieldDef.FieldName,
                        fieldDef.Size, TypeTransform.FieldTypeToDbType(fieldDef.Type),
                        fieldDef.GlobalUnique, fieldDef.Nullable, fieldDef.Size.ToString(), fieldDef.DefaultValue);


                    fieldInfo.ToStringByEqual();

                    //移动到存储表中去
                    if (dwFieldDictionary.ContainsKey(fieldDef.ID))
                    {
                        dwTableInfo.Fields.Add(dwFieldDictionary[fieldDef.ID]);
                        dwFieldDictionary.Remove(fieldDef.ID);
                    }
                    else
                    {
                        dwTableInfo.Fields.Add(fieldInfo);
                    }
                }

            }

            //处理没有意义的数据
            foreach (KeyValuePair<int, ServerFieldInfo> keyPair in dwFieldDictionary)
            {
                // Uploaded fields whose definition ID matched no non-temporary definition are
                // still in the dictionary and are appended at the end.
                dwTableInfo.Fields.Add(keyPair.Value);
            }

            //不再需要单位指标的存储表
            for (int i = dwIndexes.Count - 1; i >= 0; i--)
            {
                // Removes from the highest index down so each removal does not shift indexes still
                // to be removed, e.g. indexes [1, 4] remove 4, then 1.
                TableInfos.RemoveAt(dwIndexes[i]);
            }
            return dwTableInfo;
        }

        /// <summary>
        /// 对于没有单位指标存储表的情况，创建封面代码表
        /// </summary>
        /// <returns></returns>
        private ServerTableInfo CreateFmdmTable()
        {
            // Builds the cover table like the unit table: business keys as the primary list and
            // every non-temporary field; it throws when the table or its field collection is
            // missing.
            TableDefine tableDefine =Controller.QueryTableDefineByCodeInTask(TaskId, _fmdmCode);
            if (tableDefine == null)
            {
                throw new DataUpDownLoadException("参数有误，封面代码不存在！请联系实施人员！");
            }
            string[] strs = XmlDataTransform.GetTableBizKeyCode(tableDefine.Code, TaskId);
            ServerTableInfo serverTableInfo = new ServerTableInfo(tableDefine.Code, string.Join(";", strs), tableDefine.TableName, tableDefine.TableName, "", UpLoadFormType.Compose);
            ICollection<FieldDefine> fieldDefines = Controller.GetAllFieldsInTable(tableDefine.ID);
            if (fieldDefines == null)
            {
                throw new DataUpDownLoadException("参数有误，封面代码中不存在任何指标，请联系实施人员！");
            }

            foreach (FieldDefine fieldDef in fieldDefines)
            {
                if (!fieldDef.Temporary)
                {
                    ServerFieldInfo fieldInfo = new ServerFieldInfo(fieldDef.Code, serverTableInfo.Code, null, serverTableInfo.Code, fieldDef.Title, fieldDef.FieldName,
                        fieldDef.Size, TypeTransform.FieldTypeToDbType(fieldDef.Type),
                        fieldDef.GlobalUnique, fieldDef.Nullable, fieldDef.Size.ToString(), fieldDef.DefaultValue);
                    serverTableInfo.AddFieldInfo(fieldInfo);
                }
            }
            return serverTableInfo;
        }

        /// <summary>
        /// 移除数据为空的单位指标
        /// </summary>
        /// <param name="noValueDwFields"></param>
        /// <param name="dwTableCode"></param>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        public void RemoveFieldInDwTable(HashSet<int> noValueDwFields, string dwTableCode, int taskId, IContext rolContext )
        {
            // Works on the first table whose code is dwTableCode; removals are collected first
            // because a list cannot change while it is enumerated, and a field with no definition
            // throws before anything is removed.
            if (TableInfos == null)
                throw new InvalidOperationException("没有任何存储表");

            foreach (ServerTableInfo tableInfo in TableInfos)
            {
                if (tableInfo.Code != dwTableCode)
                    continue;
                List<ServerFieldInfo> noDataFieldInfos = new List<ServerFieldInfo>(4);
                foreach (ServerFieldInfo fieldInfo in tableInfo.Fields)
                {
                    FieldDefine fieldDefInDw = XmlDataTransform.QueryFieldDefineByFieldInfo(fieldInfo, rolContext, taskId);
                    if (fieldDefInDw == null)
                        throw new NullReferenceException(string.Format("指标【{0}】不存在", fieldInfo.ToStringByEqual()));
                    if (noValueDwFields.Contains(fieldDefInDw.ID))
                    {
                        noDataFieldInfos.Add(fieldInfo);
                    }
                }

                foreach (ServerFieldInfo fieldInfo in noDataFieldInfos)
                {
                    tableInfo.Fields.Remove(fieldInfo);
                }
                break;
            }
        }

        /// <summary>
        /// 根据存储表的代码查询存储表
        /// </summary>
        /// <param name="tableCode">存储表代码</param>
        /// <returns></returns>
        public ServerTableInfo QueryServerTableInfo(string tableCode)
        {
            // Returns the first table with the given code, or null; a null list throws instead.
            if (TableInfos == null)
                throw new InvalidOperationException("存储表列表为空");

            foreach (ServerTableInfo info in TableInfos)
            {
                if (info.Code == tableCode)
                    return info;
            }
            return null;
        }

        /// <summary>
        /// 将对象保存到指定文件路径中
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public bool SaveToFile(string filePath)
        {
            // Requires CreateEachTable to have completed, plus RootInfo and at least one table.
            if (_isCachIntegrity == false)
                throw new ApplicationException("指标、实体信息不完全，不能保存成文件");

            if (RootInfo == null)
                throw new ApplicationException("没有任务信息，不能保存为文件");

            if (TableInfos == null || TableInfos.Count == 0)
                throw new ApplicationException("没有任何存储表信息，不能保存文件");

            // Layout: the root line, then for each table a "table" line, the table line and one
            // line per field, then "entitys", the constraint line and one line per entity, all
            // using ','; an existing file is overwritten.
            string separator = ",";
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filePath))
            {
                sw.WriteLine(RootInfo.ToString(separator));
                foreach (ServerTableInfo table in TableInfos)
                {
                    sw.WriteLine("table");
                    sw.WriteLine(table.ToString(separator));

                    foreach (ServerFieldInfo field in table.Fields)
                    {
                        sw.WriteLine(field.ToString(separator));
                    }
                }

                sw.WriteLine("entitys");
                sw.WriteLine(EntityConstraint.ToString(separator));
                foreach (ServerEntityInfo entity in EntityInfos)
                {
                    sw.WriteLine(entity.ToString(separator));
                }
            }

            return true;
        }

        /// <summary>
        /// 释放使用资源
        /// </summary>
        public void Dispose()
        {
            // Disposes each table, then clears and drops both lists; afterwards a second Dispose
            // does nothing, while EntityKeys and the table queries can no longer be used.
            if (TableInfos != null)
            {
                foreach (ServerTableInfo tableInfo in TableInfos)
                {
                    tableInfo.Dispose();
                }
                TableInfos.Clear();
                TableInfos = null;
            }

            if (EntityInfos != null)
            {
                EntityInfos.Clear();
                EntityInfos = null;
            }
        }

        #region member

        /// <summary>
        /// 封面代码
        /// </summary>
        private string _fmdmCode = null;

        /// <summary>
        /// Set only by CreateEachTable; SaveToFile requires it.
        /// </summary>
        private bool _isCachIntegrity = false;

        /// <summary>
        /// Each instance gets its own runtime controller from a new factory instance when it is
        /// constructed.
        /// </summary>
        private IDataDefinitionsRuntimeController Controller= DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        #endregion
    }
}
