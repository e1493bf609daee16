/*
 * Abstract colour-matching strategy whose static constructor installs a FindSimilarColorByDelphi
 * as the one shared instance that Instance() returns.
 */
namespace CaltaFen.ROL.BLL
{
    public abstract class FindSimilarColor
    {
        private static FindSimilarColor _findSimilarColor;

        static FindSimilarColor()
        {
            //默认使用FindSimilarColorByDelphi,有必要的话提供可在客户端配置的机制来初始化
            _findSimilarColor = new FindSimilarColorByDelphi();
        }

        public static FindSimilarColor Instance()
        {
            return _findSimilarColor;
        }
        protected FindSimilarColor()
        {
        }
        public abstract ColorEx GetColorExByGbrColor(int gridColor);
       
    }      
}
