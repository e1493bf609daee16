namespace CaltaFen.ROL.BLL
{
    public interface IAuthorityService
    {
        /// <summary>
        /// Builds an authority helper for one task, period and data area in the given context.
        /// </summary>
        IFormAuthorityHelper CreateFormAuthorityHelper(int taskId, string period, string dataAreaCode, Nep.IContext rolContext);
    }
}
