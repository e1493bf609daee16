/*
 * Gives lazy access to one late-bound DeletedDataLogHelper implementation, whose only task shown
 * here is parsing a keys string into a name-value provider.
 */
using com.miletra.expression.common;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.DataAccess.DeletedDataLog.Misc
{
    public abstract class DeletedDataLogHelper
    {
        private static volatile DeletedDataLogHelper _helper;

        public static DeletedDataLogHelper Instance()
        {
            // The volatile field is read once into a local so the null test and the return use the
            // same reference. Concurrent first calls may each bind an instance, and later calls
            // see whichever write lands last.
            DeletedDataLogHelper helper = _helper;
            if (helper == null)
            {
                helper = LateBindingManager.NewBindingInstance<DeletedDataLogHelper>();
                // 写volatile的引用是原子的。
                _helper = helper;
            }
            return helper;
        }

        public abstract bool TryParseKeys(string keysString, out INameValueProvider keys);
    }
}
