/*
 * Lazily creates a single FinalAccountsService and hands it out as IFinalAccounts, so every caller
 * shares the same instance and any state it holds.
 */
using CaltaFen.ROL.BLL.FinalAccountsAudit.Service;
using CaltaFen.ROL.BLL.FinalAccountsAudit.Interface;

namespace CaltaFen.ROL.BLL.FinalAccountsAudit
{
    public class FinalAccountsFactory
    {
        private static object lockHelper = new object();
        private static IFinalAccounts _finalAccountsService;
        public static IFinalAccounts GetServiceForFinalAccounts()
        {
            if (_finalAccountsService == null)
            {
                lock (lockHelper)
                {
                    // Second check inside the lock: two threads that both saw null outside it
                    // would otherwise each create an instance.
                    if (_finalAccountsService == null)
                    {
                        _finalAccountsService = new FinalAccountsService();
                    }
                }
            }
            return _finalAccountsService;
        }
    }
}
