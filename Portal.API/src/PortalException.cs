using System;

namespace Portal.API
{
    /// <summary>
    /// An error in the portal's definition (e.g. a tab or module reference that stands twice).
    /// </summary>
    [Serializable]
    public class PortalException : Exception
    {
        public PortalException(string message)
            : base(message)
        {
        }
    }
}
