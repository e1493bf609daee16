/*
 * Keeps many-to-many links between scheme groups and schemes: add, remove and test a group-scheme
 * pair. It lists a group's schemes or a scheme's groups, as ids or as objects, and lists schemes
 * that are in no group.
 */
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
	public interface ISynchSchemeLinkManager
	{
		bool InsertLink(int groupId, int schemeId, int operatorKey);
		bool DeleteLink(int groupId, int schemeId, int operatorKey);
		bool ExsitLink(int groupId,int schemeId);
		void GetGroupLinkedSchemeIds(int groupId,IList schemeIds);
		void GetGroupLinkedSchemes(int groupId, List<SynchScheme> schemes, int operatorKey);
		void GetSchemeLinkedGroupIds(int schemeId, IList groupIds);
		void GetSchemeLinkedGroups(int schemeId, List<SynchSchemeGroup> groups, int operatorKey);
        List<SynchScheme> GetSchemeNoInGroup(int operatorKey);
	}
}
