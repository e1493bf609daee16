/*
 * A sample remotable object: Test echoes its input with a prefix, and Number reports how many
 * instances this process has created.
 */
using System;

namespace CaltaFen.ROL.Remoting
{
    /// <summary>
    /// 功能模块
    /// </summary>
    public class TestObject : MarshalByRefObject
    {
        private static int _count ;
        public TestObject()
        {
            _count ++;
        }

        public string Test(string data)
        {
            return "result:" + data;
        }

        public int Number()
        {
            return _count;
        }
    }
}
