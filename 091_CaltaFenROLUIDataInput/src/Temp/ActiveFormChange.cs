/*
 * Delegate signatures for form selector, entity selector and editor events. CellDataCheck passes
 * the new value by ref, so a handler can replace it, and it returns a string. The others only
 * report ids, values or key sets.
 */
using CaltaFen.Nep;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public delegate void ActiveFormChange(int oldFormId, int newFormId);

    public delegate string CellDataCheck(int dataLinkId, string oldData, ref string newData);

    public delegate void CellDataPost(int dataLinkId, string oldData, string newData);

    public delegate void DataLinkNotify(int dataLinkId);

    public delegate void EntitySelectNotify(NameValueSet allEntityKeys, int entityTableId, object newEntityKey);

    public delegate void FormDataNotify(int formId, NameValueSet masterKeys);
}
