/*
 * Validates and resolves total codes written as TableCode[FieldCode], and collects the level
 * fields of enum tables. Each code is split by ParseTotalCodeExp, and its table and field are then
 * looked up through the runtime controller from DataDefinitionsManagerFactory.
 * IsDataRegTotalCodeLegal splits a region's semicolon-separated GatherFields and passes each code
 * to IsTotalCodeLegal, which checks the table and field in one task. GetEnumLevelFieldidsByField
 * follows a field's ReferField to an enum table. That path, and the view-based overload, end in
 * GetEnumLevelFieldidsByTableId, which lists the table's level-code fields and then its code
 * field.
 */
namespace CaltaFen.ROL.BLL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CaltaFen.ROL.Definitions;

    public static class EnumLevelProvider
    {
        /// <summary>
        /// 解析合计编码表达式
        /// </summary>
        /// <param name="totalCode">合计编码</param>
        /// <param name="tableCode">存储表编码</param>
        /// <param name="fieldCode">指标编码</param>
        public static void ParseTotalCodeExp(string totalCode, out string tableCode, out string fieldCode)
        {
            if (!(totalCode.Contains("[") && totalCode.Contains("]")))
            {
                throw new ArgumentException("合计编码的格式必须限定为TableCode[FieldCode]！", "totalCode");
            }

            // Only the first '[' and the first ']' are used. For "Tab[Fld]", startIndex is 3 and
            // endIndex is 7, so tableCode is Substring(0, 3) = "Tab" and fieldCode is Substring(4,
            // 7 - 3 - 1 = 3) = "Fld".
            int startIndex = totalCode.IndexOf('[');
            int endIndex = totalCode.IndexOf(']');
            tableCode = totalCode.Substring(0, startIndex);
            fieldCode = totalCode.Substring(startIndex + 1, endIndex - startIndex - 1);
        }

        /// <summary>
        /// 数据区域合计编码合法性/
        /// </summary>
        /// <param name="taskId">任务</param>
        /// <param name="dataReg">数据区域</param>
        /// <param name="expMessage">输出校验失败错误信息</param>
        /// <returns>合法则返回True，否则返回False。</returns>
        public static bool IsDataRegTotalCodeLegal(int taskId, DataRegionDefine dataReg, out string expMessage)
        {
            // These argument checks sit outside the try block, so they throw to the caller instead
            // of returning false with a message.
            if (dataReg == null)
            {
                throw new ArgumentNullException("dataReg");
            }

            if (taskId < 1)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }

            try
            {
                expMessage = string.Empty;

                // A region with no GatherFields counts as legal: the method returns true, but
                // expMessage still names the region.
                if (string.IsNullOrEmpty(dataReg.GatherFields))
                {
                    expMessage = string.Format("数据区域【{0} | {1}】未设置合计编码！", dataReg.ID, dataReg.Title);
                    return true;
                }

                // Leading and trailing separators are trimmed before the split, so "A[x];B[y];"
                // yields the two codes "A[x]" and "B[y]".
                string fields = dataReg.GatherFields.Trim(';');
                string[] totalCodes = fields.Split(';');
                foreach (var totalCode in totalCodes)
                {
                    // The first illegal code stops the loop, and expMessage then holds that code's
                    // message. Each legal code resets expMessage to empty.
                    bool legal = IsTotalCodeLegal(taskId, totalCode, out expMessage);
                    if (!legal)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // This catch receives exceptions thrown by IsTotalCodeLegal's own argument checks.
                // For example, "A[x];;B[y]" produces an empty code, and the resulting error is
                // reported here with the region's ID and title in front.
                expMessage = string.Format("数据区域【{0} | {1}】：{2}", dataReg.ID, dataReg.Title, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 检查层级合计编码是否合法
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="totalCode">合计编码</param>
        /// <param name="expMessage">输出校验失败错误信息</param>
        /// <returns></returns>
        public static bool IsTotalCodeLegal(int taskId, string totalCode, out string expMessage)
        {
            // As in the region check, these throws happen outside the try, so the caller sees the
            // exception rather than false.
            if (taskId < 1)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }

            if (string.IsNullOrEmpty(totalCode))
            {
                throw new ArgumentOutOfRangeException("totalCode");
            }

            try
            {
                expMessage = string.Empty;

                string tableCode;
                string fieldCode;
                // A malformed code makes ParseTotalCodeExp throw ArgumentException. The catch
                // below turns it into false, with the exception message as expMessage.
                ParseTotalCodeExp(totalCode, out tableCode, out fieldCode);
                IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                // The table is looked up by code within the given task only.
                TableDefine table = controller.QueryTableDefineByCodeInTask(taskId, tableCode);
                if (table == null)
                {
                    expMessage = string.Format("合计编码【{0}】中的【{1}】所对应的存储表不存在！", totalCode, tableCode);
                    return false;
                }

                FieldDefine field = controller.QueryFieldByCodeInTable(fieldCode, table.ID);
                if (field == null)
                {
                    expMessage = string.Format("合计编码【{0}】中的【{1}】所对应的指标不存在！", totalCode, fieldCode);
                    return false;
                }

                // A field that exists is still rejected unless its ID is among the table's
                // BizKeyFieldsID.
                if (!table.BizKeyFieldsID.Contains(field.ID))
                {
                    expMessage = string.Format("合计编码【{0}】中的指标【{1}】必须同时作为浮动行编码！", totalCode, fieldCode);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                expMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 枚举默认级次指标
        /// </summary>
        /// <param name="totalCode">Table[Field]</param>
        public static IList<int> GetEnumLevelFieldidsByField(string totalCode)
        {
            if (string.IsNullOrEmpty(totalCode))
            {
                throw new ArgumentOutOfRangeException("totalCode");
            }

            string tableCode;
            string fieldCode;
            ParseTotalCodeExp(totalCode, out tableCode, out fieldCode);
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // Unlike IsTotalCodeLegal, the table is found by code alone, with no task restriction,
            // and lookup failures throw instead of producing a message.
            TableDefine table = controller.QueryTableDefineByCode(tableCode);
            if (table == null)
            {
                throw new ArgumentException(string.Format("合计编码【{0}】中的【{1}】所对应的存储表不存在！", totalCode, tableCode));
            }

            FieldDefine field = controller.QueryFieldByCodeInTable(fieldCode, table.ID);
            if (field == null)
            {
                throw new ArgumentException(string.Format("合计编码【{0}】中的【{1}】所对应的指标不存在！", totalCode, fieldCode));
            }

            // Only a field with a non-zero ReferField is followed, to the field it refers to and
            // that field's owner table. The method returns null, not an empty list, when there is
            // no reference or the owner table is not TABLE_KIND_ENUM.
            if (field.ReferField != 0)
            {
                field = controller.QueryFieldDefine(field.ReferField);
                TableDefine refTable = controller.QueryTableDefine(field.OwnerTableID);
                if (refTable.Kind == TableKind.TABLE_KIND_ENUM)
                {
                    return GetEnumLevelFieldidsByTableId(field.OwnerTableID);
                }
            }

            return null;
        }

        /// <summary>
        /// 枚举默认级次指标
        /// </summary>
        /// <param name="entityViewId">实体视图标识</param>
        public static IList<int> GetEnumLevelFieldidsByViewId(int entityViewId)
        {
            IEntityViewRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            EntityViewDefine defEntityViewDefine = controller.QueryEntityView(entityViewId);
            // The view is used only to get its TableID.
            return GetEnumLevelFieldidsByTableId(defEntityViewDefine.TableID);
        }

        /// <summary>
        /// 枚举默认级次指标
        /// </summary>
        /// <param name="tableId">存储表标识</param>
        public static IList<int> GetEnumLevelFieldidsByTableId(int tableId)
        {
            // The result lists the level-code fields in the order GetAllFieldsInTable returns
            // them, followed by the code field if one exists.
            List<int> fieldidList = new List<int>();
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine defTableDefine = controller.QueryTableDefine(tableId);
            if (defTableDefine == null)
            {
                throw new ArgumentOutOfRangeException("tableId");
            }

            ICollection<FieldDefine> fieldCollect = controller.GetAllFieldsInTable(tableId);
            FieldDefine codeDefine = null;
            foreach (var fieldDefine in fieldCollect)
            {
                // The title must match exactly. If several fields carry this title, the last one
                // enumerated is kept, and it is appended after the loop.
                if (fieldDefine.Title == "代码")
                {
                    codeDefine = fieldDefine;
                }

                // "GetLevelCode" is matched without regard to case, anywhere in the Calculation
                // text.
                if (!string.IsNullOrEmpty(fieldDefine.Calculation) &&
                    fieldDefine.Calculation.ToUpper().IndexOf("GetLevelCode".ToUpper(), StringComparison.Ordinal) > -1)
                {
                    // Splitting on double quotes gives more than two parts only when the text
                    // contains a quoted argument. For example, GetLevelCode("a,b") splits into
                    // three parts, and that field is added.
                    string[] splitFarst = fieldDefine.Calculation.Split('\"');
                    if (splitFarst.Length > 2)
                    {
                        splitFarst = splitFarst[1].Split(',');
                        if (splitFarst.Length > 0)
                        {
                            fieldidList.Add(fieldDefine.ID);
                        }
                    }
                }
            }

            if (codeDefine != null)
            {
                fieldidList.Add(codeDefine.ID);
            }

            return fieldidList;
        }
    }
}
