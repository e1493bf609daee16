/*
 * Declares two boolean permission checks, one by field id and one by form id.
 */
namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    public interface ICheckMemberAuthority
    {
        bool CheckMemberFieldAuth(int fieldId);

        bool CheckMemberFormAuth(int formId);
    }
}
