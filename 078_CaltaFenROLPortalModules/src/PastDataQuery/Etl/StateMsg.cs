/*
 * Holds one state string, given to the constructor and replaceable afterwards through the public
 * setter.
 */
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl
{
    /// <summary>
    /// 状态消息类
    /// </summary>
    public class StateMsg
    {
        public string State { get; set; }
        public StateMsg(string state)
        {
            State = state;
        }
    }
}
