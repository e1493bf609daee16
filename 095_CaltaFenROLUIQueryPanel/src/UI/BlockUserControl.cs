/*
 * On each load, gives the block control the BlockId from the request query string (null when
 * absent) and a fresh 32-hex-digit GUID name.
 */
using System;
using System.Web;
using System.Web.Security;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Reflection.Emit;

namespace CaltaFen.ROL.UI.QueryPanel.UI
{
    public class BlockUserControl : QueryUserControl
    {
        public string BlockId { get; set; }

        public string RandomName { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            BlockId = Request.QueryString["BlockId"];

            RandomName = System.Guid.NewGuid().ToString("N");
        }

    }
}
