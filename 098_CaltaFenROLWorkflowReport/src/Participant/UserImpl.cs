/*
 * Adapts a user-service user to the workflow engine's User interface, using the user's Code as
 * both Guid and Name and exposing the wrapped user through RolUser.
 */
using System;
using com.miletra.dna.workflow.orgauth;
using CaltaFen.ROL.UserService;

namespace CaltaFen.ROL.Workflow.Report.Participant
{
    internal class UserImpl : User, IUser
    {
        internal readonly CaltaFen.ROL.UserService.IUser User;

        internal UserImpl(CaltaFen.ROL.UserService.IUser user)
        {
            // Null is rejected up front, so every property can read User without a check.
            if (user == null)
                throw new ArgumentNullException("user");
            this.User = user;
        }

        #region User 成员

        public string Guid
        {
            get { return this.User.Code; }
        }

        public string Name
        {
            get { return this.User.Code; }
        }

        public string Title
        {
            get { return this.User.Title; }
        }

        public int Level
        {
            // Level is always 0, EMail is always empty, and getProperty throws
            // NotSupportedException for any name.
            get { return 0; }
        }

        public string EMail
        {
            get { return string.Empty; }
        }

        public string getProperty(string name)
        {
            throw new NotSupportedException();
        }

        #endregion
        public CaltaFen.ROL.UserService.IUser RolUser
        {
            get { return this.User; }
        }
    }
}
