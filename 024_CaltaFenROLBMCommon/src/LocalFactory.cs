/*
 * Lazily creates one BMVariable on the first call and returns that same shared instance on every
 * later call.
 */
namespace CaltaFen.ROL.BM.Common
{
    public class LocalFactory
    {
        private static BMVariable _infoVariable = null;

        //读取并返回客户端变量信息
        public static BMVariable GetInfoVariable()
        {
            if (null == _infoVariable)
            {
                _infoVariable = new BMVariable();
            }

            return _infoVariable;
        }
    }
}
