using System.Threading;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Ids of query objects (blocks' titles, drags, select items, levels) that are not saved yet.
    /// </summary>
    public static class QueryResConst
    {
        private static int _lastNewId;

        /// <summary>
        /// A new id for an unsaved object: negative and different on every call, so that objects
        /// built side by side can be told apart, while the DAOs, which take an id of zero or below
        /// as "new", draw the stored id from the table's sequence when the object is inserted.
        /// </summary>
        public static int NewId()
        {
            return Interlocked.Decrement(ref _lastNewId);
        }
    }
}
