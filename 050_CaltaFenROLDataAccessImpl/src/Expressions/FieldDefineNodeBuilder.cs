/*
 * Turns a field definition into a query-field builder. The constructor passes the base the table
 * name, field name, converted expression type and the field's dimensions. It also keeps what
 * FieldDefineNode needs later: the definitions cache, the table's dimension data types and whether
 * the field is writable.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

using com.miletra.expression.query;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions {
    public class FieldDefineNodeBuilder : QueryFieldBuilder {
        public bool IsFieldWritable { get; private set; }
        public Dictionary<string, int> DimensionDataTypes { get; private set; }
        public DefinitionsCache DefinitionsCache { get; private set; }

        public FieldDefineNodeBuilder(DefinitionsCache definitionsCache, FieldDefine fieldDefine)
            : base(fieldDefine.TableName, fieldDefine.FieldName, ROLConvert.ToExprssionType(fieldDefine.Type),
                   definitionsCache.DataDefinitions.GetFieldDimensions(fieldDefine)) {
            DefinitionsCache = definitionsCache;
            TableRunInfo tableInfo = definitionsCache.DataDefinitions.GetTableInfo(fieldDefine.TableName);
            DimensionDataTypes = tableInfo.DimensionDataTypes;
            IsFieldWritable = definitionsCache.DataDefinitions.IsFieldWritable(fieldDefine, true);
        }
    }
}
