/*
 * One-manager authority mode. ApplyConfiguration makes sure the user with key 1 exists with code
 * "admin", title "超级管理员" and unlocked, either inserting it with an initial password or updating it
 * only when a field differs. OnCategoryRegister attaches priority policies to each registered
 * category: the actor category also gets the administrator-role policy (role key 2) and, when
 * AdminID is positive, an admin-user policy. The unit hooks do nothing.
 */
using com.miletra.authority.impl.actors;
using com.miletra.authority.resources;
using CaltaFen.ROL.Authority.Actors;
using com.miletra.authority.actors;
using com.miletra.authority.impl;
using com.miletra.authority;


namespace CaltaFen.ROL.Authority.AuthorityMode
{
    class OneMgerAuthorityMode : AuthorityMode
    {

        public override void ApplyConfiguration()
        {
            UserManager up = new Authority.ActorManage.MyUserManager();

            // The "as" cast yields null both when key 1 is absent and when the stored user is not
            // a RolUser, and either case creates a new user.
            RolUser root = up.queryUser(1) as RolUser;

            if (root == null)//该ID不存在
            {
                root = new RolUser(1, "admin", "超级管理员");
                root.Password = "Admin";
                up.insertUser(root);
            }
            else
            {
                // Records whether any field changed, so updateUser runs at most once and not at
                // all when everything already matches.
                bool flag = false;
                if (!root.Code.Equals("admin"))
                {
                    root.Code = "admin";
                    flag = true;
                }
                if (!root.Title.Equals("超级管理员"))
                {
                    root.Title = "超级管理员";
                    flag = true;
                }
                if (root.IsLocked == true)//超级管理员账户必须不是锁定状态
                {
                    root.IsLocked = false;
                    flag = true;
                }
                if (flag)
                {
                    up.updateUser(root);
                }
            }
        }

        internal override void OnCategoryRegister(com.miletra.authority.Integration integration, ResourceCategory resourceCategory)
        {
            //如果是人员资源
            if (resourceCategory.Code == ActorResourceCategory.CODE)
            {
                // These actor-only policies are added before the ones that every category receives
                // below.
                resourceCategory.addPriorityPolicy(new AdministratorsUserResourcePolicy(2, resourceCategory));//系统管理员
                //范围：系统管理员的用户
                //操作：查询、移除、所有（只读权限可访问user）
                if (integration.ActorManager.AdminID > 0)
                {
                    resourceCategory.addPriorityPolicy(new AdminUserResourcePolicy(integration.ActorManager.AdminID, resourceCategory));
                }
            }
            #region 超级管理员
            // With no positive AdminID, the AdminID-based policies are not added at all.
            if (integration.ActorManager.AdminID > 0)
            {
                resourceCategory.addPriorityPolicy(new AdminOtherResourcePolicy(integration.ActorManager.AdminID, resourceCategory));
            }
            #endregion
            // Added to every category with the value 200, whatever AdminID is.
            resourceCategory.addPriorityPolicy(new AdminOperationResourcePolicy(200, resourceCategory));
        }

        public override void OnUnitCreated(ROL.DataAccess.IDataRow dataRow)
        {
            //不执行任何操作
        }

        public override void OnUnitModified(ROL.DataAccess.IDataRow dataRow)
        {
            //不执行任何操作
        }
    }
}
