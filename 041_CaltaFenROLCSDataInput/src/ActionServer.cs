/*
 * Hands out a single CsReturnActionStr that is created on the first NewInstance call and shared
 * afterwards.
 */
using CaltaFen.ROL.UI.Window;


namespace CaltaFen.ROL.CS.DataInput
{
    public class ActionServer
    {
        private static CsReturnActionStr _returnActionStr;

        public static CsReturnActionStr NewInstance()
        {
            if (_returnActionStr == null)
                _returnActionStr = new CsReturnActionStr();
            return _returnActionStr;
        }
    }
}
