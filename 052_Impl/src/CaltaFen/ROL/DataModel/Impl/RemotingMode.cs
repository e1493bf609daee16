/*
 * Remoting transport choice; rm_none means no transport is selected.
 */
namespace CaltaFen.ROL.DataModel.Impl
{
   public enum RemotingMode
    {
       rm_none=0,
        rm_Tcp = 1,
        rm_Http = 2
    }
}
