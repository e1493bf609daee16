/*
 * A user's account details for XML transfer, carrying both the old and the new password of a
 * change request together with flags for whether a change is allowed and whether it is saved.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 用户信息，与服务端 CSWinMain.UserProfileClass 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CommonService.ServiceNamespace)]
    public class UserProfileClass
    {
        public string LoginName { get; set; }

        public string UserName { get; set; }

        public string UserMobile { get; set; }

        public string UserEmail { get; set; }

        public string AlertMessage { get; set; }

        public string OldPwd { get; set; }

        public string NewPwd { get; set; }

        public bool IsSavePwdChange { get; set; }

        public bool AllowChangePwd { get; set; }
    }
}
