/*
 * Plain data holders for upload state: a serializable record pairing a task and form definition
 * with a state, comment and two flags, a flat view message keyed by id and entity key, and an
 * exception type.
 */
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    [Serializable]
    public class TaskUploadStatus
    {
        public TaskDefine Task { get; set; }
        public FormDefine Forms { get; set; }
        public RolDataState Status { get; set; }
        public string Comment { get; set; }
        public bool IsNeedBack { get; set; }
        public bool IsShowOperator { get; set; }
    }

    public class UploadStatusViewMsg
    {
        public RolDataState State { get; set; }
        public string Comment { get; set; }
        public int Id { get; set; }
        public string EntityKey { get; set; }
    };

    /// <summary>
    /// Declares no members or constructors, so it is thrown only with the default message and is
    /// told apart from other exceptions solely by its type.
    /// </summary>
    public class FormUploadedPartException : Exception
    { }
}
