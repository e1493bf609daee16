/*
 * Maps the local FieldValueType to the data service's FieldValueType by member name through
 * TransferCopy.ToEnum.
 */
using WsFieldValueType = CaltaFen.ROL.Client.Webservice.DataService.FieldValueType;

namespace CaltaFen.ROL.Client.Webservice.Convent
{
    /// <summary>
    /// 本地枚举转为服务的枚举（成员同名同值）。
    /// </summary>
    public static class EnumConvert
    {
        public static WsFieldValueType ToWSFieldValueType(CaltaFen.ROL.Definitions.FieldValueType valueType)
        {
            return TransferCopy.ToEnum<WsFieldValueType>(valueType);
        }
    }
}
