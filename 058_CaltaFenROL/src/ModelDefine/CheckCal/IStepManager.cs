/*
 * Initializes steps from a StepInfo array, issues requests, and turns responses into StepInfo.
 */
namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public interface IStepManager
    {
        void Init(StepInfo[] stepInfos);
        void Request();
        StepInfo Response(object info);
    }
}
