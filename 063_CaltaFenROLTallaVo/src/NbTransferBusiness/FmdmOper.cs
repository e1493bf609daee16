/*
 * Finds the cover code table set up for a transfer scheme and that table's order field. Both
 * methods return null instead of throwing when the code is unset or the task has no such table, so
 * the result of GetFmdmCode can be passed straight into GetOrderFieldByFmdmTableDefine.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Gather;

namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    /// <summary>
    /// 封面代码表（FMDM）的相关操作
    /// </summary>
    public static class FmdmOper
    {
        /// <summary>
        /// 获取方案配置的封面代码表代码（JIOFMDMTABLECODE），未配置（"@"）或任务中没有该表时返回null
        /// </summary>
        public static string GetFmdmCode(TransferConfig transferConfig, IContext context, int taskId)
        {
            string fmdmCode = transferConfig.GetFmdmCode(context);
            // An empty code and the config's default value both mean that no table was set up.
            if (string.IsNullOrEmpty(fmdmCode) || fmdmCode == TransferConfig.FmdmCodeDefaultValue)
            {
                return null;
            }
            return XmlDataTransform.GetTableDefineByCode(fmdmCode, taskId) == null ? null : fmdmCode;
        }

        /// <summary>
        /// 获取封面代码表的顺序号字段，没有封面代码表或表中没有顺序号字段时返回null
        /// </summary>
        public static FieldDefine GetOrderFieldByFmdmTableDefine(string fmdmCode, int taskId)
        {
            if (string.IsNullOrEmpty(fmdmCode))
            {
                return null;
            }
            TableDefine tableDefine = XmlDataTransform.GetTableDefineByCode(fmdmCode, taskId);
            return tableDefine == null ? null : GatherParamsGetter.GetOrderField(tableDefine);
        }
    }
}
