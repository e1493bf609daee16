/*
 * Closed set of six data kinds an access service handles, each a singleton with a numeric ID and a
 * display title.
 */
using System;

namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    public class AccessData
    {
        private readonly short _id;
        private readonly string _title;
        /// <summary>
        /// Static initializers run in declaration order and this seed comes first, so User gets ID
        /// 0, Role 1, BaseEntity 2, UserRoleLink 3, UserEntityLink 4 and Log 5.
        /// </summary>
        private static short _idSeed;

        public static readonly AccessData User = new AccessData(_idSeed++, "用户数据");

        public static readonly AccessData Role = new AccessData(_idSeed++, "职责数据");

        public static readonly AccessData BaseEntity = new AccessData(_idSeed++, "基础实体数据");

        public static readonly AccessData UserRoleLink = new AccessData(_idSeed++, "用户职责关联数据");

        public static readonly AccessData UserEntityLink = new AccessData(_idSeed++, "用户单位关联数据");

        public static readonly AccessData Log = new AccessData(_idSeed++, "日志数据");

        private AccessData(short id, string title)
        {
            this._id = id;
            this._title = title;
        }

        public Int16 ID
        {
            get
            {
                return this._id;
            }
        }

        public override string ToString()
        {
            // AccessConfig puts this title into its mode error messages through string
            // concatenation.
            return _title;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        /// <summary>
        /// Equality is by reference and the hash is the ID; the private constructor keeps these six
        /// the only instances, so both agree.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
    }
}
