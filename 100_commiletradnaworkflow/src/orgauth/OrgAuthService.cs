/*
 * Queries the organisation: full lists of departments, users, posts, levels and roles, the root
 * departments, and single lookups by GUID (get) or by name (find). It also relates them, listing
 * users by department, post, level or role, posts by department and a user's posts, department
 * admins and a user's department, and checks whether a user has a role.
 */
namespace com.miletra.dna.workflow.orgauth
{
	using System.Collections;

	/// <summary>
	/// OrgAuthService
	/// </summary>
	public interface OrgAuthService
	{
		IList AllDepartments { get; }
		IList RootDepartments { get; }

		IList AllUsers { get; }

		IList AllPosts { get; }

		IList AllLevels { get; }

		IList AllRoles { get; }

		Department getDepartment(string deptGuid);

		Department findDepartment(string deptName);

		IList getSubDepartments(string parentDept);

		User getUser(string userGuid);

		User findUser(string userName);

		IList getUsersByDept(string deptGuid);

		Post getPost(string postGuid);

		Post findPost(string postName);

		IList getPostsByDept(string deptGuid);

		IList getUsersByPost(string deptGuid, string postGuid);

		IList getUserPosts(string userGuid);

		Level getLevel(int levelID);

		IList getUsersByLevel(int levelID);

		Role getRole(string roleGuid);

		Role findRole(string roleName);

		IList getUsersByRole(string roleGuid);

		bool isRole(string userGuid, string roleGuid);

		IList getDeptAdmins(string deptGuid);

		Department getDeptByUser(string userGuid);
	}
}
