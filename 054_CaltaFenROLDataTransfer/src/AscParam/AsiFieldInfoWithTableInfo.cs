/*
 * Pairs one Asc field with the table information it belongs to, its column position and the
 * matched stored field definition. HasFindRoField is fixed at construction to record whether a
 * definition was supplied.
 */
using CaltaFen.ROL.DataTransfer.AsiTransferBusiness;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataTransfer.AscParam
{
    internal class AsiFieldInfoWithTableInfo
    {
        public readonly IAsiFieldInfo FieldInfo;
        public readonly TableInfos TableInfos;
        public readonly int ColumnIndex;
        public readonly FieldDefine FieldDefine;

        public readonly bool HasFindRoField;

        internal AsiFieldInfoWithTableInfo(IAsiFieldInfo fieldInfo, FieldDefine fieldDefine, TableInfos tableInfos, int columnIndex)
        {
            FieldDefine = fieldDefine;
            FieldInfo = fieldInfo;
            ColumnIndex = columnIndex;
            TableInfos = tableInfos;
            HasFindRoField = fieldDefine != null;
        }

        //为了存放经典附件表名信息投入
        protected AsiFieldInfoWithTableInfo(FieldDefine fieldDefine, TableInfos tableInfos)
        {
            // This form carries no Asc field, and ColumnIndex keeps its default of 0.
            FieldDefine = fieldDefine;
            FieldInfo = null;
            TableInfos = tableInfos;
            HasFindRoField = fieldDefine != null;
        }
    }
}
