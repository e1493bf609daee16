/*
 * Contract for single-sign-on account associations identified by string ids, plus validation
 * checks that take an action string along with the id.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Authority.SinlgPointLogin
{
	public interface ISinglePointLoginManage
	{
         bool DeleteUsersAssociationInfo(string id);
         bool ModifyUsersAssociationInfo(SinglePointLoginServer singlePointLoginServer);
         bool InsertUsersAssociationInfo(SinglePointLoginServer singlePointLoginServer);
         /// <summary>
         /// Returns the whole association list, since the method takes no filter parameter.
         /// </summary>
         List<SinglePointLoginServer> GetUserAssociationInfo();
         bool CheckUserInfo(string Yh_Id, string act, string id);
         bool CheckGlyh_IdInfo(string Glyh_Id, string act, string id);
         string GetGLYH_ID(string id);
	}
}
