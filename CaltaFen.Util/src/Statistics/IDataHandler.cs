using com.miletra.expression.data;

namespace CaltaFen.Util.Statistics
{
    /// <summary>
    /// Takes the values of a sample one by one and gives a statistic of them. Null values are
    /// passed over, as SQL aggregates do; with no other value the result is the null value of
    /// the result type.
    /// </summary>
    public interface IDataHandler
    {
        void Handle(AbstractData data);

        AbstractData Result { get; }
    }
}
