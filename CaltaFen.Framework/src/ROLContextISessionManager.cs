using System;
using System.Collections.Generic;

namespace CaltaFen.Framework
{
    /// <summary>
    /// Keeps the login ROLContext of each session, so that the requests of one session share it.
    /// A context is handed out again only while the session's user is the one it was made for.
    /// </summary>
    public static class ROLContextISessionManager
    {
        private static readonly Dictionary<string, ROLContext> Contexts = new Dictionary<string, ROLContext>();

        internal static ROLContext GetOrAdd(string sessionId, string userName, Func<ROLContext> create)
        {
            string key = sessionId ?? String.Empty;
            lock (Contexts)
            {
                ROLContext context;
                if (!Contexts.TryGetValue(key, out context) || context.UserName != userName)
                {
                    context = create();
                    Contexts[key] = context;
                }
                return context;
            }
        }

        /// <summary>Forgets every kept context; the next request of a session makes a new one.</summary>
        public static void Clear()
        {
            lock (Contexts)
            {
                Contexts.Clear();
            }
        }
    }
}
