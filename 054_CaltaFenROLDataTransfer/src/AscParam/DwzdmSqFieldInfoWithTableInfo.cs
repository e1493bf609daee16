/*
 * Defines a field-info subclass that adds no members of its own and hands all setup to
 * AsiFieldInfoWithTableInfo.
 */
using CaltaFen.ROL.DataTransfer.AsiTransferBusiness;

namespace CaltaFen.ROL.DataTransfer.AscParam
{
    class DwzdmSqFieldInfoWithTableInfo : AsiFieldInfoWithTableInfo
    {
        /// <summary>
        /// Internal, so only this assembly can construct it; both arguments pass unchanged to the
        /// base.
        /// </summary>
        internal DwzdmSqFieldInfoWithTableInfo(Definitions.FieldDefine fieldDefine, TableInfos tableInfos) : base(fieldDefine, tableInfos)
        { }
    }
}
