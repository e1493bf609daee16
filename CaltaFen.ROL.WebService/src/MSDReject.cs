/*
 * Takes a DataSet of reject rows and groups the rows of each table. Each group becomes one batch
 * of rejected-state records, and the whole job runs inside a single Do call. Test always answers
 * true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Services;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataState.Type;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 多级部署的驳回同步服务（MultiStageWebService/MSDReject.asmx，客户端为 053 的 MSDReject）：
    /// 上级服务器驳回本级单位时，把驳回记录（053 DaoUtil.MsdReject 所建的表：ID、USERID、TASKID、
    /// FORMID、PERIOD、ENTITYKEY、COMMENT、TIME、CHECKSTATE、DATAAREA、GROUP）在本级记为驳回状态，
    /// 转到 053 的 IDataUpload.MsdReject。
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class MSDReject : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// 记下驳回：按用户、任务、时期、数据区各一批
        /// </summary>
        [WebMethod]
        public void Reject(DataSet dt)
        {
            Do(ctx =>
            {
                // Tables are grouped one at a time, so the same key found in two tables gives two
                // batches.
                foreach (DataTable table in dt.Tables)
                {
                    // The anonymous key compares by value: two rows with the same USERID, TASKID,
                    // PERIOD and DATAAREA but different ENTITYKEY go into one batch of two
                    // records.
                    foreach (var batch in table.Rows.Cast<DataRow>().GroupBy(r => new
                    {
                        User = Convert.ToString(r["USERID"]),
                        Task = Convert.ToInt32(r["TASKID"]),
                        Period = Convert.ToString(r["PERIOD"]),
                        DataArea = Convert.ToString(r["DATAAREA"])
                    }))
                    {
                        // Convert.ToString turns a DBNull cell into an empty string, but
                        // Convert.ToInt32 throws on DBNull, so FORMID and CHECKSTATE must hold
                        // values, like TASKID above.
                        List<InsertRecord> records = batch.Select(r => new InsertRecord(Convert.ToString(r["ENTITYKEY"]), Convert.ToInt32(r["FORMID"]), RolDataState.Rejected,
                            Convert.ToString(r["COMMENT"]), (CaltaFen.ROL.DataState.CheckState)Convert.ToInt32(r["CHECKSTATE"]), Convert.ToString(r["GROUP"]))).ToList();
                        DataUploadManager.Instance.MsdReject(ctx, batch.Key.User, batch.Key.Task, batch.Key.Period, batch.Key.DataArea, records);
                    }
                }
            });
        }

        /// <summary>
        /// 服务可达（DaoUtil 先问此再发驳回）
        /// </summary>
        [WebMethod]
        public bool Test()
        {
            return true;
        }
    }
}
