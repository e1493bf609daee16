/*
 * Judger priorities; the manager asks the higher value first.
 */
namespace CaltaFen.ROL.DataState.UploadFlowJudger
{
    public enum UploadFlowJudgerLevel
    {
        SystemParameterLevel,
        WorkFlowLevel
    }
}
