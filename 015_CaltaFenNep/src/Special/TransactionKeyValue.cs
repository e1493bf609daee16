namespace CaltaFen.Nep.Special
{
    /// <summary>
    /// 基于事务的键值对
    /// </summary>
    public abstract class TransactionKeyValue : IKeyValue
    {
        #region Methods
        /// <summary>
        /// 获取哈希码
        /// </summary>
        /// <returns></returns>
        public sealed override int GetHashCode()
        {
            // Sealed overrides force subclasses to supply equality through GetHashCodeEx and
            // EqualsEx, so the two cannot drift apart.
            return GetHashCodeEx();
        }

        /// <summary>
        /// 比较是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public sealed override bool Equals(object obj)
        {
            return EqualsEx(obj);
        }

        public abstract object this[object key] { get; set; }

        public abstract bool ContainsKey(object key);

        public abstract bool Remove(object key);

        /// <summary>
        /// 返回一个32bit的值
        /// </summary>
        /// <returns></returns>
        protected abstract int GetHashCodeEx();

        public abstract object QueryValue(DA.IDao dao);

        /// <summary>
        /// 执行相等判断
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected abstract bool EqualsEx(object obj);
        #endregion
    }
}
