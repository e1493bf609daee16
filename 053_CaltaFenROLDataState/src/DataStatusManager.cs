/*
 * Holds one shared FinalAccountsStatusManagerImpl instance in a public static field for callers.
 */
using System.Diagnostics.Contracts;

namespace CaltaFen.ROL.DataState
{
    public static class DataStatusManager
    {
        public static IFinalAccountsStatusManager FinalAccountsStatusManager = new FinalAccountsStatus.FinalAccountsStatusManagerImpl();


    }
}
