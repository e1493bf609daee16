/*
 * Contract for dispatching integer-keyed message texts with shared sending parameters.
 */
using CaltaFen.Nep;
using System.Collections.Generic;

namespace CaltaFen.ROL.MsgSendingManager
{
    public interface IMsgSender
    {
        void DoSend(IContext context, List<KeyValuePair<int, string>> msgList, MsgBaseParam msgBaseParam);
    }
}
