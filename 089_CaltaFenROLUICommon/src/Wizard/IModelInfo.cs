/*
 * Five read-write strings that describe a model: its name, its domain name, and its ModelType,
 * ProviderType and ClientModelType values.
 */
using CaltaFen.Framework;
using CaltaFen.Csweb.Base;
using CaltaFen.Csweb.Model;
using CaltaFen.Csweb.Model.Datas;
using CaltaFen.Csweb.Model.Views;
using CaltaFen.Csweb.Model.Events;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public interface IModelInfo
    {
        string ModelName { get; set; }

        string ModelType { get; set; }
        string ProviderType { get; set; }
        string DomainName { get; set; }
        string ClientModelType { get; set; }
    }
}
