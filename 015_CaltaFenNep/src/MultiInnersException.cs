/*
 * An exception that gathers several other exceptions, added one at a time through Add. They are
 * kept in a growable array with a count, and a hash set makes Add skip null, an entry already
 * added and the aggregate itself. Serialization stores the count and each inner exception under
 * numbered keys, and the private constructor rebuilds the array from them. StackTrace and the
 * ToSimple and PrintSimple methods render a count header followed by one >> line for each inner
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace CaltaFen.Nep
{
    /// <summary>
    /// 多内部异常
    /// </summary>
    [Serializable]
    public sealed class MultiInnersException : Exception
    {
        #region Fields

        /// <summary>
        /// The count is stored under this key, and each inner exception under the prefix plus its
        /// index, e.g. ie_0 and ie_1.
        /// </summary>
        private const string SkCount = "iecount";

        private const string SkInnerPrefix = "ie_";

        /// <summary>
        /// Shared empty array backing the read-only view when nothing was added.
        /// </summary>
        private readonly static Exception[] EmptyInters = new Exception[0];

        /// <summary>
        /// Null until the first Add; only the first _count slots hold entries.
        /// </summary>
        private Exception[] _inners;

        private int _count;

        /// <summary>
        /// Created empty by every constructor, including the serialization one, and not filled from
        /// a deserialized array.
        /// </summary>
        private readonly HashSet<Exception> _forCheckExistence = new HashSet<Exception>();
        #endregion

        #region Constructors

        public MultiInnersException() { }

        public MultiInnersException(string message)
            : base(message)
        {
        }

        private MultiInnersException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int count = info.GetInt32(SkCount);

            // With a count of zero the array stays null, as on an exception to which nothing was
            // added.
            if (count > 0)
            {
                Exception[] inners = new Exception[count];

                for (int i = 0; i < count; i++)
                {
                    // Each inner exception is read back under the indexed key it was stored with,
                    // keeping the original order.
                    inners[i] = (Exception)info.GetValue(SkInnerPrefix + i, typeof(Exception));
                }

                _inners = inners;
            }

            _count = count;
        }
        #endregion

        #region Method

        [SecurityPermission(
             SecurityAction.LinkDemand,
             Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            int count = _count;
            info.AddValue(SkCount, count, typeof(int));

            if (count > 0)
            {
                Exception[] inners = _inners;

                for (int i = 0; i < count; i++)
                {
                    info.AddValue(SkInnerPrefix + i, inners[i]);
                }
            }
        }

        public int InnerExceptionCount
        {
            get { return _count; }
        }

        public IList<Exception> InnerExceptions
        {
            get
            {
                // The view covers only the used slots of the backing array.
                int count = _count;
                if (count == 0)
                {
                    return new ReadOnlyCollection<Exception>(EmptyInters);
                }
                Exception[] used = new Exception[count];
                Array.Copy(_inners, used, count);
                return new ReadOnlyCollection<Exception>(used);
            }
        }

        public void Add(Exception inner)
        {
            // Null, an exception already added, or this exception itself are ignored without
            // error.
            if (inner != null && !_forCheckExistence.Contains(inner) && !object.ReferenceEquals(inner, this))
            {
                if (_inners == null)
                {
                    // Initial capacity of four.
                    _inners = new Exception[4];

                }
                int count = _count;

                // When full, the capacity doubles: the fifth Add grows it to 8 and the ninth to
                // 16.
                if (count == _inners.Length)
                {
                    Exception[] arr = new Exception[count * 2];
                    Array.Copy(_inners, arr, count);
                    _inners = arr;
                }

                _inners[count] = inner;
                // The set and the array are updated together, and the count is raised last.
                _forCheckExistence.Add(inner);
                _count = count + 1;
            }
        }

        public override string StackTrace
        {
            get
            {
                StringBuilder eMsgTo = new StringBuilder();

                int count = _count;
                // Begins with the total, e.g. "2 inner exception(s) in total.", then this
                // exception's own trace if any, then each inner exception's detail after >>.
                eMsgTo.Append(count);
                eMsgTo.Append(" inner exception(s) in total.");

                string stackTrace = base.StackTrace;
                if (!string.IsNullOrEmpty(stackTrace))
                {
                    eMsgTo.Append(Environment.NewLine);
                    eMsgTo.Append(stackTrace);
                }

                Exception[] inners = _inners;

                for (int i = 0; i < count; i++)
                {
                    eMsgTo.Append(Environment.NewLine);
                    eMsgTo.Append(">> ");
                    inners[i].ToDetail(eMsgTo);
                }

                return eMsgTo.ToString();
            }
        }

        public override string ToString()
        {
            // Uses the detailed form produced by the ToDetail extension.
            return this.ToDetail();
        }

        public string ToSimple()
        {
            StringBuilder eSimpleInfoContainer = new StringBuilder();
            this.ToSimple(eSimpleInfoContainer);
            return eSimpleInfoContainer.ToString();
        }

        public void ToSimple(StringBuilder eSimpleInfoContainer)
        {
            if (eSimpleInfoContainer == null)
            {
                throw new ArgumentNullException("eSimpleInfoContainer");
            }

            int count = _count;
            // The header is the type name, a colon and the message, then the count line; with two
            // inner exceptions the output ends with two lines starting >>.
            eSimpleInfoContainer.Append(this.GetType());
            eSimpleInfoContainer.Append(": ");
            eSimpleInfoContainer.Append(this.Message);
            eSimpleInfoContainer.Append(Environment.NewLine);
            eSimpleInfoContainer.Append(count);
            eSimpleInfoContainer.Append(" inner exception(s) in total.");

            // With nothing added the array may be null, so the method returns before reading it.
            if (count == 0)
            {
                return;
            }

            Exception[] inners = _inners;

            for (int i = 0; i < count; i++)
            {
                eSimpleInfoContainer.Append(Environment.NewLine);
                eSimpleInfoContainer.Append(">> ");
                inners[i].ToSimple(eSimpleInfoContainer);
            }
        }

        /// <summary>
        /// Same output as the StringBuilder overload, written to a TextWriter.
        /// </summary>
        public void ToSimple(TextWriter textWriter)
        {
            if (textWriter == null)
            {
                throw new ArgumentNullException("textWriter");
            }

            int count = _count;
            textWriter.Write(this.GetType());
            textWriter.Write(": ");
            textWriter.Write(this.Message);
            textWriter.Write(Environment.NewLine);
            textWriter.Write(count);
            textWriter.Write(" inner exception(s) in total.");

            if (count == 0)
            {
                return;
            }

            Exception[] inners = _inners;

            for (int i = 0; i < count; i++)
            {
                textWriter.Write(Environment.NewLine);
                textWriter.Write(">> ");
                inners[i].ToSimple(textWriter);
            }
        }

        public void PrintSimple()
        {
            // Writes the simple form to the console, followed by a line break.
            ToSimple(Console.Out);
            Console.Out.WriteLine();
        }

        public void PrintSimple(TextWriter textWriter)
        {
            if (textWriter == null)
            {
                throw new ArgumentNullException("textWriter");
            }

            this.ToSimple(textWriter);
            textWriter.WriteLine();
        }

        #endregion
    }
}
