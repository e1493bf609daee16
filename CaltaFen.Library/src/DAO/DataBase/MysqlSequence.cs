namespace CaltaFen.Library.DAO.DataBase
{
    /// <summary>
    /// MySQL 序列（以 nextval() 取值的序列对象）：按描述在当前连接的库中建序列。
    /// </summary>
    public class MysqlSequence
    {
        public void CreateSequence(SequenceDescribe sequence)
        {
            DboManager.CreateSequence(sequence);
        }
    }
}
