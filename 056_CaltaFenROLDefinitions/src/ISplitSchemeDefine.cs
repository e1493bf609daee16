/*
 * Describes a split scheme by id, title, task id and raw option bytes.
 */
namespace CaltaFen.ROL.Definitions
{
    public interface ISplitSchemeDefine
    {
        int Id { get; set; }
        string Title { get; set; }
        byte[] Options { get; set; }
        int TaskId { get; set; }
    }
}
