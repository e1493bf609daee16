/*
 * Builds and checks the design-time run info for one table definition. BuildTableInfo validates
 * the table name, then the row-identifier and period fields, then walks the business key fields to
 * build the dimension set and the maps linking field names, dimension names and fields. Field
 * definitions and fallback dimension names come from the DesignDataDefinitionProvider passed in.
 * Each failed check writes a message to ErrorMessage and returns at once, so structures from later
 * steps stay unbuilt. The ErrorMessage property rewrites one base-class message into a design-time
 * wording.
 */
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache
{
    internal class DesignTableRunInfo : TableRunInfo
    {
        /// <summary>
        /// A single ';' separator is used with StringSplitOptions.None so that empty entries
        /// survive and the names stay aligned by position with the key fields. For example, "A;;C"
        /// gives three entries, and the empty middle one falls back to the provider's name.
        /// </summary>
        private static readonly string[] TableDimensionSplit = new string[] { ";" };

        public DesignTableRunInfo(TableDefine tableDefine, System.Collections.Generic.ICollection<FieldDefine> tableFields)
            : base(tableDefine, tableFields)
        {
        }

        /// <summary>
        /// 获取或设置错误消息。错误消息不为空时查询数据时会抛出错误
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                // This compares against the base format filled with this table's code. Only that
                // exact message is replaced by the text saying column names are empty or
                // duplicated; every other message passes through unchanged.
                if (base.ErrorMessage == string.Format(this.ErrorMsgFormatWhenFieldNoFieldName, base.TableDefine.Code))
                {
                    return string.Format("表{0}错误，列名为空或重复", base.TableDefine.Code);
                }
                return base.ErrorMessage;
            }
            set
            {
                base.ErrorMessage = value;
            }
        }

        /// <summary>
        /// The message is built from this instance's TableDefine.Code.
        /// </summary>
        protected override string GetMsgWhenTableNoTableName(string tableCode)
        {
            return string.Format("表{0}没有名称", base.TableDefine.Code);
        }


        public void BuildTableInfo(DesignDataDefinitionProvider designDataDefinitionProvider)
        {
            #region 1.名称不存在错误
            if (string.IsNullOrEmpty(this.TableDefine.TableName))
            {
                ErrorMessage = this.GetMsgWhenTableNoTableName(this.TableDefine.Code);
                return;
            }
            #endregion

            #region 2.检查行标识指标和时期指标
            // A row identifier field is optional, and an ID of 0 or less skips it. When it is set,
            // it must resolve, belong to this table, not be a computed (Temporary) field, and be
            // Int or String.
            if (this.TableDefine.RowIDFieldID > 0)
            {
                this.RowIDField = designDataDefinitionProvider.FindField(this.TableDefine.RowIDFieldID);
                if ((this.RowIDField == null) || (this.RowIDField.OwnerTableID != base.TableDefine.ID))
                {
                    ErrorMessage = string.Format("表{0}行标识指标设置无效{1}", this.TableDefine.Code, this.TableDefine.RowIDFieldID);
                    return;
                }
                if ((this.RowIDField.Temporary) || ((this.RowIDField.Type != FieldType.Int) && (this.RowIDField.Type != FieldType.String)))
                {
                    ErrorMessage = string.Format("表{0}行标识指标类型无效或被设置成计算指标",
                        base.TableDefine.Code);
                    return;
                }
            }
            // The period field follows the same ownership and non-computed rules but must be Int.
            // Step 3 also requires it to be one of the key fields.
            if (this.TableDefine.PeriodFieldID > 0)
            {
                this.PeriodField = designDataDefinitionProvider.FindField(this.TableDefine.PeriodFieldID);
                if ((this.PeriodField == null) || (this.PeriodField.OwnerTableID != base.TableDefine.ID))
                {
                    ErrorMessage = string.Format("表{0}时期指标设置无效{1}", this.TableDefine.Code, this.TableDefine.PeriodFieldID);
                    return;
                }
                if ((this.PeriodField.Temporary) || (this.PeriodField.Type != FieldType.Int))
                {
                    ErrorMessage = string.Format("表{0}时期指标类型无效或被设置成计算指标", base.TableDefine.Code);
                    return;
                }
            }
            #endregion

            #region 3.检查主键指标是否合法并构造维度集和列名到维度名的映射

            var bizKeyFields = this.TableDefine.BizKeyFieldsID;
            // For STList tables with several business keys and a row identifier, the key set
            // shrinks to the row identifier alone and RowIDField is cleared. The loop below then
            // builds a single dimension from that field.
            if ((bizKeyFields.Length > 1) && (this.TableDefine.RowIDFieldID > 0) && (TableDefine.Kind == TableKind.STList))
            {
                //兼容：当使用行主键并且业务主键多于一个时以行标识指标作为主键
                this.RowIDField = null;
                bizKeyFields = new[] { this.TableDefine.RowIDFieldID };
            }
            var tableDimensions = this.TableDefine.DimensionList;
            string[] tableDimensionNames = null;
            if (!string.IsNullOrEmpty(tableDimensions))
            {
                // Configured names are upper-cased. The i-th entry names the i-th key field.
                tableDimensionNames = tableDimensions.ToUpper().Split(TableDimensionSplit, System.StringSplitOptions.None);
            }
            var dimensions = new com.miletra.expression.common.NameSet(bizKeyFields.Length);
            this.DimensionDataTypes = new System.Collections.Generic.Dictionary<string, int>(bizKeyFields.Length);
            this._fieldDimensionNames = new System.Collections.Generic.Dictionary<string, string>(bizKeyFields.Length);
            this._dimensionSearch = new System.Collections.Generic.Dictionary<string, FieldDefine>(bizKeyFields.Length);
            for (int i = 0, iCount = bizKeyFields.Length; i < iCount; i++)
            {
                FieldDefine field = designDataDefinitionProvider.GetField(bizKeyFields[i]);
                if (field.Temporary)
                {
                    ErrorMessage = string.Format("表{0}主键指标{1}不能为计算指标", this.TableDefine.Code, bizKeyFields[i]);
                    return;
                }
                // Key fields are limited to Int, String, Bigdecimal, Single and Double; any other
                // type stops the build.
                if (field.Type != FieldType.Int && field.Type != FieldType.String
                    && field.Type != FieldType.Bigdecimal && field.Type != FieldType.Single && field.Type != FieldType.Double)
                {
                    ErrorMessage = string.Format("表{0}主键指标{1}的数据类型不能设为主键", TableDefine.Code, bizKeyFields[i]);
                    return;
                }
                _dimFields.Add(field);
                _authDeriveFields.Add(field);
                // If several key fields are ORDER-valued, the last one in key order is kept.
                if (field.ValueType == FieldValueType.ORDER)
                {
                    OrderField = field;
                }
                bool bAlias = false;
                string dimensionName = null;
                if (tableDimensionNames != null && tableDimensionNames.Length > i)
                {
                    dimensionName = tableDimensionNames[i];
                }
                // The provider name is used when the list is absent, shorter than the key count,
                // or has an empty slot at this position.
                if (string.IsNullOrEmpty(dimensionName))
                {
                    dimensionName = designDataDefinitionProvider.GetDimensionName(field, out bAlias);
                }
                // When the provider sets bAlias, the string it returned is used as the error text
                // instead of a name.
                if (bAlias)
                {
                    ErrorMessage = dimensionName;
                    return;
                }
                if (dimensions.Contains(dimensionName))
                {
                    //维度冲突 表内唯一，不可继承
                    _authDeriveFields.Remove(field);
                    int cc = 1;
                    string newName;

                    // The loop appends __1, __2 and so on until the name is unused. For example,
                    // if UNIT and UNIT__1 are both taken, the name becomes UNIT__2.
                    do
                    {
                        newName = string.Format("{0}__{1}", dimensionName, cc++);
                    }
                    while (dimensions.Contains(newName));
                    dimensionName = newName;
                }
                dimensions.Add(dimensionName);
                this.DimensionDataTypes.Add(dimensionName, ROLConvert.ToExprssionType(field.Type));
                this._fieldDimensionNames.Add(field.FieldName, dimensionName);
                this._dimensionSearch.Add(dimensionName, field);
            }
            // SingleKeyField is set only when exactly one key field was accepted.
            if (_dimFields.Count == 1)
            {
                this.SingleKeyField = this._dimFields[0];
            }
            this._dimensions = com.miletra.expression.common.DimensionSet.ValueOf(dimensions);
            // Zero dimensions here means BizKeyFieldsID was empty, because every accepted key adds
            // exactly one name.
            if (this.Dimensions.Count == 0)
            {
                ErrorMessage = string.Format("表{0}没有定义逻辑主键", this.TableDefine.Code);
                return;
            }
            else if ((this.PeriodField != null) && (this._dimFields.IndexOf(this.PeriodField) < 0))
            {
                ErrorMessage = string.Format("表{0}时期指标没有设置为逻辑主键", this.TableDefine.Code);
                return;
            }
            #endregion
        }

        /// <summary>
        /// The method is marked obsolete with error set, so calls fail at compile time. If it is
        /// reached anyway, the body throws NotSupportedException.
        /// </summary>
        [System.Obsolete("请换用BuildTableInfo(DesignDataDefinitionProvider designDataDefinitionProvider)", true)]
        public void BuildTableInfo(DataDefinitionsCache dataScheme)
        {
            throw new System.NotSupportedException("请使用BuildTableInfo(DesignDataDefinitionProvider designDataDefinitionProvider)");
        }
    }
}
