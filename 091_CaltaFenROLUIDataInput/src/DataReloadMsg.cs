/*
 * An empty message class with no data; receivers can tell it apart only by its type.
 */
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput
{
    public class DataReloadMsg
    {
        public DataReloadMsg()
        { }
    }
}
