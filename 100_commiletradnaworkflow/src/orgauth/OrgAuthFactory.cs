/*
 * Creates the OrgAuthService and new Department, Role, User, Post and Level objects.
 */
namespace com.miletra.dna.workflow.orgauth
{

	public interface OrgAuthFactory
	{

		OrgAuthService createOrgAuth();

		Department createDept();

		Role createRole();

		User createUser();

		Post createPost();

		Level createLevel();
	}
}
