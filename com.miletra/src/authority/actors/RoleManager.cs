/*
 * Declares creating, changing and fetching roles by key, without the operatorKey that
 * ActorManager's role methods take.
 */
namespace com.miletra.authority.actors
{
    /// <summary>
    /// 角色的管理：查找与维护。
    /// </summary>
    public interface RoleManager
    {
        int insertRole(Role role);

        bool updateRole(Role role);

        Role queryRole(int roleKey);
    }
}
