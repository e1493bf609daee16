/*
 * Connection settings for a data provider: data source, user, password and provider name.
 */
namespace CaltaFen.Nep.DA
{
    internal interface IDataProviderConfigInfo
    {
        string DataSource { get; }
        string UserId { get; }
        string Password { get; } 
        string Provider { get; }
    }
}
