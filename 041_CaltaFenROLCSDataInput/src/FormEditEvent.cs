/*
 * Defines event arguments that carry a FormEditType, a subclass that handlers can mark as
 * canceled, and a plain Rect of four integer edges.
 */
using System;
using CaltaFen.ROL.CS.DataInput.FormEditor;

namespace CaltaFen.ROL.CS.DataInput
{
    public class Rect
    {
        public int Left;
        public int Right;
        public int Bottom;
        public int Top;

        public Rect()
        { 
        }
    }

    public class FormEditEvent : EventArgs
    {
        public FormEditType EditType
        {
            get;
            // Only code in this assembly can change EditType after the constructor sets it.
            internal set;
        }

        public FormEditEvent(FormEditType editType)
        {
            this.EditType = editType;
        }
    }

    /// <summary>
    /// 可以被取消的录入事件
    /// </summary>
    public class FormEditCancelEvent : FormEditEvent
    {
        /// <summary>
        /// Defaults to false until a handler sets it.
        /// </summary>
        public bool Canceled
        {
            get;
            set;
        }

        public FormEditCancelEvent(FormEditType editType) : base(editType)
        {
        }
    }
}
