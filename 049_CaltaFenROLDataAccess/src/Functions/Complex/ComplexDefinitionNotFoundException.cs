/*
 * Abstract expression exception for a missing aggregate definition. Its constructors are
 * protected, so only subclasses can be thrown, and each constructor forwards its message, inner
 * exception or token to ExpressionException.
 */
namespace CaltaFen.ROL.DataAccess.Functions.Complex
{
    /// <summary>聚合初始化不存在异常</summary>
    public abstract class ComplexDefinitionNotFoundException : com.miletra.expression.ExpressionException
    {
        protected ComplexDefinitionNotFoundException(string message)
            : base(message)
        {
        }
        protected ComplexDefinitionNotFoundException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
        protected ComplexDefinitionNotFoundException(com.miletra.expression.token.Token token, string message)
            : base(token, message)
        {
        }
    }
}
