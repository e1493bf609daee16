/*
 * Hands a sequence description straight to DboManager.CreateSequence, which builds and runs the
 * statement.
 */
namespace CaltaFen.Library.DAO.DataBase
{
    /// <summary>
    /// Oracle 序列：按描述在当前连接的库中建序列。
    /// </summary>
    public class Sequence
    {
        public void CreateSequence(SequenceDescribe sequence)
        {
            DboManager.CreateSequence(sequence);
        }
    }
}
