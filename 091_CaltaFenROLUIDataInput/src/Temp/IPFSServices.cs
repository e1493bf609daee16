/*
 * Smaller service set for the Temp parts. It gives the working task, a settable period, permission
 * flags, a read-only mode flag and client script registration.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public interface IPFSServices
    {
        TaskDefine WorkingTask { get; }

        string WorkPeriod { get; set; }

        Boolean AllowPeriodSwitch { get; set; }

        Boolean AllowEntityManage { get; set; }

        Boolean IsReadOnlyMode { get; }

        void RegisterClientScript(string scriptFile);
    }
}
