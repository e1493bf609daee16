/*
 * On GetImage, draws a new check code as an image and stores the picture under CheckImages and the
 * hashed code under CheckCode. The plain code itself is never stored in the Provider.
 */
using System;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{
    public class ImageCheckCodeModel : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "GetImage":
                    string md5Code;
                    string code = CheckCodeCommon.GetCheckCode(out md5Code);
                    byte[] imgContent = CheckCodeCommon.CreateCheckCodeImage(code);
                    this.Provider["CheckImages"] = imgContent;
                    this.Provider["CheckCode"] = md5Code;
                    break;
            }
        }
    }
}
