/*
 * Carries no data: its constructor accepts master keys, context, task id, data area and query
 * field, but keeps none of them, so every instance is empty.
 */
using com.miletra.expression.common;
using com.miletra.expression.query;
using CaltaFen.Library.ROL;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Data.Blob;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    public class FieldKeyInfosForDeleteAll
    {
        public FieldKeyInfosForDeleteAll(INameValueProvider masterKeys, IContext context, int taskId, string dataArea, QueryField queryField)
        {
        }


    }
}
