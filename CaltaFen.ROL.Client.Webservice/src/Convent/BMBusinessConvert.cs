/*
 * Converts business-modeling service transfer types to and from local types for enum classes,
 * field definitions, reference info, formula function items, server info and system state. Every
 * object conversion goes through TransferCopy.Copy or CopyAll, so only same-named members of
 * compatible type are carried over; the SystemStateDefine pair uses TransferCopy.ToEnum and throws
 * when a name has no counterpart. ToDBFieldDefines is the one method that reshapes data, turning a
 * jagged array into a list of lists.
 */
using System.Collections.Generic;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.Definitions;
using Ws = CaltaFen.ROL.Client.Webservice.BMBusinessService;

namespace CaltaFen.ROL.Client.WebService.Convent
{
    /// <summary>
    /// 业务建模服务的传输类型与本地类型（BM.BusinessInterface、Definitions）之间的转换。
    /// null 转换为 null。
    /// </summary>
    public static class BMBusinessConvert
    {
        public static EnumClass ToDBEnumClass(Ws.EnumClass wsEnumClass)
        {
            return TransferCopy.Copy<EnumClass>(wsEnumClass);
        }

        public static EnumClass[] ToDBEnumClasss(Ws.EnumClass[] wsEnumClasses)
        {
            return TransferCopy.CopyAll<EnumClass>(wsEnumClasses);
        }

        public static Ws.EnumClass ToWSEnumClass(EnumClass enumClass)
        {
            return TransferCopy.Copy<Ws.EnumClass>(enumClass);
        }

        public static Ws.EnumClass[] ToWSEnumClasss(EnumClass[] enumClasses)
        {
            return TransferCopy.CopyAll<Ws.EnumClass>(enumClasses);
        }

        public static Ws.FieldDefine[] ToWSFieldDefines(FieldDefine[] fieldDefines)
        {
            return TransferCopy.CopyAll<Ws.FieldDefine>(fieldDefines);
        }

        /// <summary>
        /// 按组转换数据项定义：每个内层数组为一组
        /// </summary>
        public static List<List<FieldDefine>> ToDBFieldDefines(Ws.FieldDefine[][] wsFieldDefines)
        {
            if (wsFieldDefines == null)
            {
                return null;
            }
            // Capacity equals the number of groups, and the output keeps one list per input group
            // in the same order.
            List<List<FieldDefine>> groups = new List<List<FieldDefine>>(wsFieldDefines.Length);
            foreach (Ws.FieldDefine[] wsGroup in wsFieldDefines)
            {
                FieldDefine[] group = TransferCopy.CopyAll<FieldDefine>(wsGroup);
                // A null inner array becomes an empty list rather than null, so callers can
                // iterate every group: input [[a, b], null] gives [[a', b'], []].
                groups.Add(group == null ? new List<FieldDefine>() : new List<FieldDefine>(group));
            }
            return groups;
        }

        public static FieldRefrenceInfo ToDbFieldRefrenceInfo(Ws.FieldRefrenceInfo wsInfo)
        {
            return TransferCopy.Copy<FieldRefrenceInfo>(wsInfo);
        }

        public static FormulaFunItem ToDbFormulaFunItem(Ws.FormulaFunItem wsItem)
        {
            return TransferCopy.Copy<FormulaFunItem>(wsItem);
        }

        public static ServerInfo ToDbServerInfo(Ws.ServerInfo wsInfo)
        {
            return TransferCopy.Copy<ServerInfo>(wsInfo);
        }

        public static Ws.SystemStateDefine ToWsSystemStateDefine(CaltaFen.ROL.UI.Model.SystemStateDefine state)
        {
            // Throws ArgumentException when neither the local state's name nor any alias of its
            // value exists in the service enum.
            return TransferCopy.ToEnum<Ws.SystemStateDefine>(state);
        }

        public static CaltaFen.ROL.UI.Model.SystemStateDefine ToDbSystemStateDefine(Ws.SystemStateDefine wsState)
        {
            return TransferCopy.ToEnum<CaltaFen.ROL.UI.Model.SystemStateDefine>(wsState);
        }
    }
}
