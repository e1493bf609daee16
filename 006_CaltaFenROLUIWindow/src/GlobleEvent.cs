/*
 * Process-wide singleton that relays one event: any code calls FeedBack, and every handler
 * subscribed to ModelTaskTodoDone receives the sender and the ParamsEventArgs. The instance is
 * created on first access to Instance.
 */
#region

using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CaltaFen.Framework.Log;

#endregion

namespace CaltaFen.ROL.UI.Window
{
    public delegate void ClickEventHandler(object sender, ParamsEventArgs e);

    public class GlobleEvent
    {
        private ClickEventHandler _modelTaskTodoDone;
        private static GlobleEvent _mInstance;

        /// <summary>
        /// Synchronized accessors lock the instance, so concurrent subscribe and unsubscribe calls
        /// do not lose handlers from the combined delegate.
        /// </summary>
        public event ClickEventHandler ModelTaskTodoDone
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _modelTaskTodoDone += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _modelTaskTodoDone -= value; }
        }

        public static GlobleEvent Instance
        {
            get
            {
                if (_mInstance == null)
                {
                    // Double-checked creation under a lock on the type object; once the instance
                    // exists, the outer check skips the lock.
                    lock (typeof(GlobleEvent))
                    {
                        if (_mInstance == null)
                        {
                            _mInstance = new GlobleEvent();
                        }
                    }
                }
                return _mInstance;
            }
        }

        private GlobleEvent()
        {
        }

        public void FeedBack(object o, ParamsEventArgs e)
        {
            // With no subscribers the delegate is null and FeedBack does nothing.
            _modelTaskTodoDone?.Invoke(o, e);
        }
    }
}
