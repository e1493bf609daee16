/*
 * Static entry point for the update code. It hands out one shared ClientFileAttr and routes ini
 * creation and reading to one shared ClientIniOper. Each instance is created on first use and
 * reused by every later call.
 */
using System.Collections.Generic;
using CaltaFen.JavaLib.text;

namespace CaltaFen.ROL.Client.WinMain.DllFileLoad.Update
{
    public class ClientIniFactory
    {
        private static ClientFileAttr _fileAttr;
        private static ClientIniOper _fileIniOper;

        public static ClientFileAttr NewFileAttrInstance()
        {
            if (_fileAttr == null)
            {
                _fileAttr = new ClientFileAttr();
            }
            return _fileAttr;
        }

        public static bool CreateUpdateIni(string iniFilePath, string appFilePath)
        {
            if (_fileIniOper == null)
            {
                _fileIniOper = new ClientIniOper();
            }
            return _fileIniOper.CreateUpdateIni(iniFilePath, appFilePath);
        }

        public static List<ClientFileInfo> GetFileInfos(string iniFilesPath)
        {
            if (_fileIniOper == null)
            {
                _fileIniOper = new ClientIniOper();
            }
            return _fileIniOper.GetFileInfos(iniFilesPath);
        }
    }
}
