/*
 * Serializable style holder whose only content is a grid Font, exposed as a settable property.
 */
using com.miletra.grid;

namespace CaltaFen.ROL.CFS.Service.Common
{
    [System.Serializable]
    public class CellStyle
    {
        public Font font { get; set; }
    }
}
