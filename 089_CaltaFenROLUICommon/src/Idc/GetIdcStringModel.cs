using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Idc
{
    /// <summary>
    /// Model of the IDC check-digit page (069 GetIdcString): the page computes the digit itself;
    /// the model only carries the alert channel of its provider to the client.
    /// </summary>
    [ModelAttribute]
    public class GetIdcStringModel : Model<IGetIdcStringProvider>
    {
        public GetIdcStringModel(string name, ScopeCode scope) : base(name, scope) { }
    }
}
