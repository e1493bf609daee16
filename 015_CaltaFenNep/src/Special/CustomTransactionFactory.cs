/*
 * Keeps a static registry of custom transaction managers keyed by a flag string. Registration uses
 * Dictionary.Add, so registering the same flag twice throws. GetBlobFileTransaction returns the
 * manager registered under the blob file flag, or null if none is registered.
 */
using System.Collections.Generic;

namespace CaltaFen.Nep.Special
{
    public class CustomTransactionFactory
    {
        #region Fields
        private static Dictionary<string,ICustomTransactionManager> _allImplType = new Dictionary<string, ICustomTransactionManager>();

        public static readonly string BlobFileTransactionFlag = "BlobFileTransactionFlag";
        #endregion

        #region Methods

        public static void RegisterICustomTransactionManagerImpl(string flag, ICustomTransactionManager customTransactionManager)
        {
            _allImplType.Add(flag, customTransactionManager);
        }

        public static ICustomTransactionManager GetBlobFileTransaction()
        {
            ICustomTransactionManager customTransaction;
            if (_allImplType.TryGetValue(BlobFileTransactionFlag, out customTransaction))
            {
                return customTransaction;
            }

            return null;
        }
        #endregion
    }
}
