/*
 * An empty serializable message; its type alone tells receivers what happened.
 */
using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class LoadFloatRegIncrmtMsg
    {
        #region 填报界面浮动域处理增量

        public LoadFloatRegIncrmtMsg()
        { }

        #endregion
    }
}
