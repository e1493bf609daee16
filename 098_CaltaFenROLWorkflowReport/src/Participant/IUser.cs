/*
 * Contract exposing the underlying user-service user through the RolUser property.
 */
namespace CaltaFen.ROL.Workflow.Report.Participant
{
    public interface IUser
    {
        CaltaFen.ROL.UserService.IUser RolUser { get; }
    }
}
