/*
 * Five steps that each take a Nep context; GenerateServerXml is the only one that reports a
 * result, as a bool.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    /// <summary>
    /// 获取NB生成的文件给服务器Worker提供的接口
    /// </summary>
    public interface ITransferForService
    {

        void PrepareFile(IContext context);

        void GetClientXml(IContext context);

        bool GenerateServerXml(IContext context);

        void GenerateData(IContext context);

        void DataToDb(IContext context);
    }
}
