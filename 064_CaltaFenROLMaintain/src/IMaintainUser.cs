/*
 * Contract for maintenance accounts: a login check, listing, and bool-returning insert, update and
 * delete of MaintainUsers records.
 */
using System.Collections.Generic;
namespace CaltaFen.ROL.Maintain
{
    public interface IMaintainUser
    {
        bool CheckLogin(string code, string password);
        List<MaintainUsers> SelectUsers();
        bool UpdateUser(MaintainUsers aUsers);
        bool DeleteUser(string aUsersName);
        bool InsertUser(MaintainUsers aUser);
    }
}
