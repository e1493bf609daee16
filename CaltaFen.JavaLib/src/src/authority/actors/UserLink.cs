/*
 * Pairs a user's integer key with the key of a linked object of any type T; both can be changed
 * after construction, and the pair is marked serializable.
 */
using System;

namespace CaltaFen.JavaLib.src.authority.actors
{
    /// <summary>
    /// 用户与另一对象（职责、实体等）的一条关联：用户的 key 与被关联对象的 key。
    /// </summary>
    [Serializable]
    public class UserLink<T>
    {
        public UserLink(int userKey, T linkObjectKey)
        {
            UserKey = userKey;
            LinkObjectKey = linkObjectKey;
        }

        public int UserKey { get; set; }

        public T LinkObjectKey { get; set; }
    }
}
