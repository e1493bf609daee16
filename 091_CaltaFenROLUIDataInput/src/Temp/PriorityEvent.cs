/*
 * Holds a generic list of delegates, each paired with a byte priority, and gives the entries an
 * ordering by that priority.
 */
namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public class PriorityEvent<T>
    {
        #region Nested

        struct DeligateInfo : System.IComparable<DeligateInfo>
        {
            public T Deligate;
            public byte Priority;

            #region IComparable<DeligateInfo> 成员
            public int CompareTo(DeligateInfo other)
            {
                // Both bytes are promoted to int before subtracting, so the result stays in
                // -255..255 and cannot overflow; for example, 3 - 10 gives -7, which sorts lower
                // priority first.
                return Priority - other.Priority;
            }
            #endregion
        }

        #endregion

        System.Collections.Generic.List<DeligateInfo> _deligates;

        public void Add(T deligate, byte priority)
        {

        }

        public void Remove(T deligate)
        {
        }

        public void Invoke(params object[] parameters)
        {
        }
    }
}
