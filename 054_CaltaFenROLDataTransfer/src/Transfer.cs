/*
 * Defines a transfer as a Job with a fixed sequence. It prepares configuration files, reads and
 * then parses the other system's parameters, and only if parsing returns true generates data and
 * writes it to the database. TransferProcess drives that sequence and reports the outcome through
 * Job's finish methods.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 一个传输的业务方法，
    /// </summary>
    public abstract class Transfer :Job
    {
        public readonly string Ip;

        protected  int _taskId;
        protected  string _period;
        protected  string _dataArea;
        protected  List<string> _entityKeys;
        protected  List<FormDefine> _formDefines;

        protected abstract void PrepareConfigFile(IContext context);

        protected abstract void GetOtherSystemParams(IContext context);

        protected abstract bool ParserOtherSystemParams(IContext context);

        protected abstract void GenerateData(IContext context);

        protected abstract void DataToDb(IContext context);

        public abstract List<LogInfoForShow> LogInfos { get; }

        public void TransferProcess(IContext context)
        {
            // Called outside the try, so a failure here escapes without any finish method or
            // JobFinally.
            JobStartExcute();
            try
            {
                PrepareConfigFile(context);//放好准备解析的文件,解析文件
                GetOtherSystemParams(context);//从其他系统获取信息
                if (ParserOtherSystemParams(context))
                {
                    GenerateData(context);//产生本业务系统的数据
                    DataToDb(context);//将生成的平台数据写入平台
                }
                // Success is recorded even when parsing returned false and the data steps were
                // skipped.
                JobFinishedSuccess();
                JobFinally(context);
            }
            catch (Exception ex)
            {
                // Any exception thrown in the try lands here, including one from
                // JobFinishedSuccess or JobFinally; in the latter case JobFinally runs a second
                // time.
                JobFinishedWithEx(ex);
                JobFinally(context);
            }
        }

        public string ModuleName
        {
            get
            {
                return _moduleName;
            }
        }

        protected  Transfer(string credential, string module, string ip)
            :base(credential,module)
        {
            Ip = ip;
        }

        public int TaskId
        {
            get
            {
                return _taskId;
            }
        }
    }
}
