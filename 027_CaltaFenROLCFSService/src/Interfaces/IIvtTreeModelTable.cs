/*
 * Declares a lookup of InvestCldModel records for a period, a list of dwzdm values and a task.
 */
using System.Collections.Generic;
using  CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    public interface IIvtTreeModelTable 
    {
        List<InvestCldModel> GetRecord(string period, List<string> dwzdm, int taskID);
    }
}
