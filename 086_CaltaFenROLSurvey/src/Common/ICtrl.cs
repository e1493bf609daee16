/*
 * Declares the key and title shared by controls, control groups and topics.
 */
namespace CaltaFen.ROL.Survey.Common
{
    public interface ICtrl
    {
        string Key { get; set; }
        string Title { get; set; }
    }
}
