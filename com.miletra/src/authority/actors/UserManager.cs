/*
 * Declares user upkeep and lookup. Users are inserted, updated and deleted, tested and queried by
 * int key, and found by code with or without a server code. Users can be listed, searched and
 * swapped in order. Logins are checked in two forms, and a password is changed on an operator's
 * behalf.
 */
using System.Collections;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 用户的管理：查找、维护与登录检查。
    /// </summary>
    public interface UserManager
    {
        int insertUser(User user);

        bool updateUser(User user);

        bool deleteUser(int userKey);

        bool isUserKey(int userKey);

        User queryUser(int userKey);

        User findUser(string code);

        User findUser(string code, string servercode);

        IList getAllUsers();

        IList getAllUsersKey();

        IList searchUsers(string subStrings);

        bool exchangeUserOrder(int user1Key, int user2Key);

        User checkLogin(string userCode, string password, string client);

        User checkLogin(string userCode, string servercode, string password, string client);

        bool changeUserPassword(int operatorKey, int userKey, string oldPassword, string newPassword);
    }
}
