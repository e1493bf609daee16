/*
 * Loads notices of one type for the client and stores them under the InfoList key. The action name
 * picks Information, WorkNotice or ImportantNotice, and callers always read the same key whichever
 * list they asked for.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.PortalIndexModules.FileDownManage;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{
    public class CSInfoControlModal : Model
    {
        public override void Action(string name)
        {
            // Any exception from the controller is swallowed, so after a failure InfoList still
            // holds whatever it held before the call. An unknown action name likewise changes
            // nothing.
            try
            {
                switch (name)
                {
                    case "GetInfoList":
                        {
                            RunTimeCharacterNoticeController Controller = new RunTimeCharacterNoticeController();
                            List<CharacterNotice> List = Controller.GetCharacterNoticeByType(CharacterNoticeType.Information);
                            this.Provider["InfoList"] = List;
                            break;
                        }
                    case "GetWorkNotice":
                        {
                            RunTimeCharacterNoticeController Controller = new RunTimeCharacterNoticeController();
                            List<CharacterNotice> List = Controller.GetCharacterNoticeByType(CharacterNoticeType.WorkNotice);
                            this.Provider["InfoList"] = List;
                            break;
                        }
                    case "GetImportList":
                        {
                            RunTimeCharacterNoticeController Controller = new RunTimeCharacterNoticeController();
                            List<CharacterNotice> List = Controller.GetCharacterNoticeByType(CharacterNoticeType.ImportantNotice);
                            this.Provider["InfoList"] = List;
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
