using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls.Data
{
    /// <summary>
    /// An item of data a data set model sends to its client. ON_SUCCESS, returned as the last
    /// item, tells the client that all the data has been sent.
    /// </summary>
    [Serializable]
    public class DataItem : ResultData
    {
        public static readonly DataItem ON_SUCCESS = new DataItem();
    }
}
