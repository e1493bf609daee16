/*
 * Maps the two supported ADO.NET command types to fixed singleton instances. ValueOf returns the
 * shared Text or StoredProcedure instance and rejects every other CommandType.
 */
using System.Data;

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 数据访问命令类型枚举类
    /// </summary>
    public sealed class DaCommandType
    {
        #region Fields

        /// <summary>
        /// Set once in the private constructor, so each instance keeps the command type it was
        /// created with.
        /// </summary>
        private readonly CommandType _value;

        #endregion

        #region Methods

        /// <summary>
        /// 获取与指定命令类型对应的实例
        /// </summary>
        /// <param name="commandType"></param>
        /// <returns></returns>
        public static DaCommandType ValueOf(CommandType commandType)
        {
            // Because only these two instances exist, results of ValueOf can be compared by
            // reference; CommandType.TableDirect and any undefined value throw
            // NotSupportedException.
            switch (commandType)
            {
                case CommandType.Text:
                    return Text;
                case CommandType.StoredProcedure:
                    return StoredProcedure;
                default:
                    throw new System.NotSupportedException("不支持的命令类型：" + commandType);
            }
        }

        /// <summary>
        /// 只读属性，返回对应的命令类型
        /// </summary>
        public CommandType Value
        {
            get { return _value; }
        }

        /// <summary>
        /// 返回当前数据访问枚举类的值
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _value.ToString();
        }

        #endregion

        /// <summary>
        /// 创建指定命令类型的只读实例。
        /// </summary>
        /// <param name="commandType"></param>
        DaCommandType(CommandType commandType)
        {
            // Private, so Text and StoredProcedure are the only instances ever created.
            _value = commandType;
        }

        /// <summary>
        /// 实例：文本类型的数据访问
        /// </summary>
        public static readonly DaCommandType Text = new DaCommandType(CommandType.Text);
        /// <summary>
        /// 实例：存储过程类型的数据访问
        /// </summary>
        public static readonly DaCommandType StoredProcedure = new DaCommandType(CommandType.StoredProcedure);
    }
}
