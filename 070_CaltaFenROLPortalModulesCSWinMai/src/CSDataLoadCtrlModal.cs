/*
 * Serves the client's downloadable data files through the Provider. GetDataLoadList stores every
 * FileDataDownLoad record under DataLoadList. GetFileByID reads an ID and stores the matching
 * record, with its binary content, under FileDataWithBinary.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.PortalIndexModules.FileDownManage;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{
    public class CSDataLoadCtrlModal : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "GetDataLoadList":

                    RunTimeCharacterNoticeController conController = new RunTimeCharacterNoticeController();
                    List<FileDataDownLoad> List = conController.GetAllFileDataDownLoad();
                    this.Provider["DataLoadList"] = List;
                    break;
                case "GetFileByID":
                    RunTimeCharacterNoticeController conController2 = new RunTimeCharacterNoticeController();
                    // ID must hold a boxed int; a missing or differently typed value throws here.
                    int id = (int)this.Provider["ID"];
                    FileDataDownLoad fileDataWithBinary = conController2.GetFileDataStream(id);
                    this.Provider["FileDataWithBinary"] = fileDataWithBinary;
                    break;

            }
        }
    }
}
