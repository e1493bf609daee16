using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.CardInput
{
    /// <summary>
    /// Provider of the card input form (CardInputFormModel): the command name and arguments the
    /// page sends, e.g. "LoadData" with the operate type.
    /// </summary>
    [ModelProvider(typeof(CardInputFormProvider))]
    public interface ICardInputFormProvider : IWebFormProvider
    {
    }
}
