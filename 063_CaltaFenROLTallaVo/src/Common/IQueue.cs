/*
 * Generic lookup in which GetPriority maps a TPriority value to an item of type T.
 */
namespace CaltaFen.ROL.TallaVo.Common
{
    public interface IQueue<T, TPriority>
    {
        T GetPriority(TPriority priority);
    }
}
