/*
 * Serializable record of a user name and password, passed to and returned from the IMaintainUser
 * calls.
 */
using System;

namespace CaltaFen.ROL.Maintain
{
    [Serializable]
    public class MaintainUsers
    {
        private string _name;
        public string UserName
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _pwd;
        public string Pwd
        {
            get { return _pwd; }
            set { _pwd = value; }
        }
    }
}
