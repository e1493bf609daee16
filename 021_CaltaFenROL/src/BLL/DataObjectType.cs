/*
 * Three object kinds with fixed values: Entity 0, Form 1 and File 2.
 */
namespace CaltaFen.ROL.BLL
{
    public enum DataObjectType
    {
        Entity = 0,
        Form = 1,
        File = 2
    }
}
