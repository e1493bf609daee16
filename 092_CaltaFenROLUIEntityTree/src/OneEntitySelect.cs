/*
 * Selection model whose OnSubmit wraps its current Provider in an MSGOneEntitySelect and passes it
 * to the base SendMessage.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Query;

namespace CaltaFen.ROL.UI.EntityTree
{
    [ModelAttribute]
    public class OneEntitySelect : Model<IOneEntitySelectProvider>, IOneEntitySelect
    {
        public void OnSubmit()
        {
            MSGOneEntitySelect msgOneEntitySelect = new MSGOneEntitySelect(Provider);
            SendMessage(msgOneEntitySelect);
        }
    }
}
