/*
 * Serializable bag of profile fields for one user, including the old and new password and flags
 * for whether a password change is allowed and should be saved.
 */
using System;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain {
    [Serializable]
    public class UserProfileClass {
        public string LoginName {
            get; set;
        }

        public string UserName {
            get; set;
        }

        public string UserMobile {
            get; set;
        }

        public string UserEmail {
            get; set;
        }

        public string AlertMessage {
            get; set;
        }

        public string OldPwd {
            get; set;
        }

        public string NewPwd {
            get; set;
        }

        public bool IsSavePwdChange {
            get; set;
        }

        public bool AllowChangePwd {
            get; set;
        }
    }
}
