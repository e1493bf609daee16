/*
 * Converts local check expression, definition table, formula function and reference entity enum
 * values into the business-modeling service's enums, each by member name through
 * TransferCopy.ToEnum, which throws when no name matches.
 */
using System.Collections.Generic;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.Client.Webservice.Convent;
using Ws = CaltaFen.ROL.Client.Webservice.BMBusinessService;

namespace CaltaFen.ROL.Client.WebService.Convent
{
    /// <summary>
    /// 本地业务枚举转为业务建模服务的枚举（成员同名）。
    /// </summary>
    public static class BusinessEnumConvert
    {
        public static Ws.CheckExprType ToWsCheckExprType(CheckExprType exprType)
        {
            return TransferCopy.ToEnum<Ws.CheckExprType>(exprType);
        }

        public static Ws.CheckExprType[] ToWsCheckExprTypes(List<CheckExprType> exprTypes)
        {
            if (exprTypes == null)
            {
                return null;
            }
            // ConvertAll keeps order and length, so an empty list gives an empty array; one
            // unconvertible element throws and no array is returned.
            return exprTypes.ConvertAll(ToWsCheckExprType).ToArray();
        }

        public static Ws.DefinitionTableType ToWsDefinitionTableType(DefinitionTableType tableType)
        {
            return TransferCopy.ToEnum<Ws.DefinitionTableType>(tableType);
        }

        public static Ws.FormulaFunType ToWsFormulaFunType(FormulaFunType funType)
        {
            return TransferCopy.ToEnum<Ws.FormulaFunType>(funType);
        }

        public static Ws.RefrenceEntity ToWsRefrenceEntity(RefrenceEntity entity)
        {
            return TransferCopy.ToEnum<Ws.RefrenceEntity>(entity);
        }
    }
}
