/*
 * Defines a workflow control exposing a parameterless workflow-refresh callback.
 */
namespace CaltaFen.ROL.Client.WinMain.Common.WorkFlow
{
    public  interface IWorkFlowCtrl
    {

        DelegateRefreshWorkFlow DoRefreshWorkFlow { get; set; }
    }

    public delegate void DelegateRefreshWorkFlow();
}
