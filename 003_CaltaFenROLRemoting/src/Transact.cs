/*
 * A remotable entry point whose Test always returns the single static TestObject. Every caller
 * therefore receives the same instance, passed by reference as a MarshalByRefObject.
 */
using System;

namespace CaltaFen.ROL.Remoting
{
    /// <summary>
    /// 业务模块，集中控制事务
    /// </summary>
    public class Transact : MarshalByRefObject
    {
        /// <summary>
        /// 模块对象
        /// </summary>
        private static TestObject Obj = new TestObject();

        /// <summary>
        /// 开启一个事务
        /// </summary>
        public void Begin()
        {

        }

        public void Commit()
        {
            
        }

        /// <summary>
        /// 获取一个功能模块
        /// </summary>
        /// <returns></returns>
        public TestObject Test(string arg)
        {
            return Obj;
        }
    }
}
