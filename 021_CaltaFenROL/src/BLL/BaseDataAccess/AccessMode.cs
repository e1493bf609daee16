/*
 * Two-valued mode marker, passive with ID 0 or initiative with ID 1, used as keys in
 * AccessConfig's per-data mode dictionaries.
 */
using System;

namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    public class AccessMode
    {
        public static readonly AccessMode PassiveMode = new AccessMode(0, "被动模式");

        public static readonly AccessMode InitiativeMode = new AccessMode(1, "主动模式");

        private readonly Int16 _id;
        private readonly String _title;


        private AccessMode(Int16 id, String title)
        {
            this._id = id;
            this._title = title;
        }


        public Int16 ID
        {
            get
            {
                return _id;
            }
        }


        public override string ToString()
        {
            return _title;
        }


        public override int GetHashCode()
        {
            return _id;
        }


        public override bool Equals(object obj)
        {
            // Equality is by reference and the hash is the ID; the private constructor keeps the
            // two static instances the only ones, so lookups by either mode match.
            return base.Equals(obj);
        }
    }
}
