namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// Common base of the CFS controllers (IRunTimeCfsController).
    /// </summary>
    public interface ICfsController
    {
    }
}
