/*
 * Implements the print-template design controller by forwarding each call to the print-template
 * web service proxy held in printService. On the way out, definition-side PrintTemplet and
 * PrintTempletGroup objects are converted to service types with ViewTypeConvert, and service
 * results are converted back on the way in. Calls whose service result is a ReturnObject are
 * checked for HasErr, and a failure is rethrown as a plain Exception carrying ErrMessage, so
 * callers see exceptions rather than result codes. The bulk deletes and the group-by-form query
 * send a ParamObject with IsDesign set to true. The runtime delete and the Synchonous methods pass
 * the service's results straight back. The proxy's endpoint can be set through a constructor or
 * through the URL property before any call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using PrintTempletService = CaltaFen.ROL.Client.Webservice.PrintTempletService;
using ReturnObject = CaltaFen.ROL.Client.Webservice.PrintTempletService.ReturnObject;
using ParamObject = CaltaFen.ROL.Client.Webservice.PrintTempletService.ParamObject;
using CaltaFen.ROL.Client.Webservice.Convent;

namespace CaltaFen.ROL.Client.DefinitionWSImpl
{
    public class PrintTempletDesignCtrlWSImpl : IPrintTempletDesignController
    {
        /// <summary>
        /// Proxy shared by every method; its Url decides which server each later call reaches.
        /// </summary>
        private PrintTempletService.PrintTempletService printService;

        public PrintTempletDesignCtrlWSImpl()
        {
            // No endpoint is set here, so the proxy's own Url stays in effect.
            printService = new Client.Webservice.PrintTempletService.PrintTempletService();
        }

        public PrintTempletDesignCtrlWSImpl(string url)
        {
            printService = new Client.Webservice.PrintTempletService.PrintTempletService();
            // A null or empty url leaves the proxy's own Url in place, so passing an empty string
            // behaves like the parameterless constructor.
            if (!string.IsNullOrEmpty(url))
            {
                printService.Url = url;
            }
        }

        /// <summary>
        /// Reads and writes the proxy's Url directly; a new value redirects every later call from
        /// this instance, and unlike the constructor the setter does not skip null or empty values.
        /// </summary>
        public string URL
        {
            get { return printService.Url; }
            set { printService.Url = value; }
        }

        public PrintTemplet CreatePrintTemplet()
        {
            // The new template is built by the service, not locally, and is then converted to the
            // definition type.
            return ViewTypeConvert.ToDBPrintTemplet(printService.CreatePrintTemplet());
        }

        public int InsertPrintTemplet(PrintTemplet printTemplet)
        {
            ReturnObject result = printService.InsertPrintTemplet(ViewTypeConvert.ToWSPrintTemplet(printTemplet));
            // A service-side failure comes back as HasErr with a message and is rethrown as
            // System.Exception, so callers cannot tell service errors apart by exception type.
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
            // Success returns 0; no id from the service result is passed back to the caller.
            return 0;
        }

        public void UpdatePrintTemplet(PrintTemplet printTemplet)
        {
            ReturnObject result =printService.UpdatePrintTemplet(ViewTypeConvert.ToWSPrintTemplet(printTemplet));
            if(result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public void DelPrintTempletById(int printTempletId)
        {
            ReturnObject result =printService.DeletePrintTemplet(printTempletId);
            if(result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        /// <summary>
        /// The service has no design-time delete by form, so the group and form's design-time
        /// template is looked up and deleted by its id; with none there, nothing is deleted.
        /// </summary>
        public void DelPrintTempletByFormId(int groupId, int formId)
        {
            PrintTemplet printTemplet = QueryPrintTempletByFormId(groupId, formId);
            // When the lookup finds nothing, no delete call is made, and a freshly constructed
            // ReturnObject lets the single HasErr check below cover both paths.
            ReturnObject result = printTemplet == null ? new ReturnObject() : printService.DeletePrintTemplet(printTemplet.ID);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public PrintTemplet QueryPrintTempletById(int printTempletId)
        {
            PrintTemplet printTemplet = ViewTypeConvert.ToDBPrintTemplet(printService.QueryPrintTempletById(printTempletId));
            return printTemplet;
        }

        public PrintTemplet QueryPrintTempletByFormId(int groupId, int formId)
        {
            // Looks up the single template for the group and form pair; DelPrintTempletByFormId
            // uses this lookup to find the id it deletes.
            PrintTemplet printTemplet = ViewTypeConvert.ToDBPrintTemplet(printService.QueryPrintTempletByFormId(groupId, formId));
            return printTemplet;
        }

        public List<PrintTemplet> GetPrintTempletByGroup(int printTempletGroupId)
        {
            PrintTemplet[] printTemplets = ViewTypeConvert.ToDBPrintTemplets(printService.GetPrintTempletByGroup(printTempletGroupId));
            List<PrintTemplet> liPrintTemplets = new List<PrintTemplet>();
            // Copies the converted array into a new List in the service's order, so the caller
            // gets a list it can modify independently of the array.
            foreach (PrintTemplet pt in printTemplets)
            {
                liPrintTemplets.Add(pt);
            }
            return liPrintTemplets;
        }

        public List<PrintTemplet> GetPrintTempletByGroupWithoutPrintData(int printTempletGroupId)
        {
            // Same flow as GetPrintTempletByGroup, but it calls the service variant whose name
            // says print data is left out.
            PrintTemplet[] printTemplets = ViewTypeConvert.ToDBPrintTemplets(printService.GetPrintTempletByGroupWithoutPrintData(printTempletGroupId));
            List<PrintTemplet> liPrintTemplets = new List<PrintTemplet>();
            foreach (PrintTemplet pt in printTemplets)
            {
                liPrintTemplets.Add(pt);
            }
            return liPrintTemplets;
        }

        public PrintTempletGroup CreatePrintTempletGroup()
        {
            return ViewTypeConvert.ToDBPrintTempletGroup(printService.CreatePrintTempletGroup());
        }

        public int InsertPrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            ReturnObject result=printService.InsertPrintTempletGroup(ViewTypeConvert.ToWSPrintTempletGroup(printTempletGroup));
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
            // As with InsertPrintTemplet, success yields 0 rather than the new group's id.
            return 0;
        }

        public void UpdatePrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            ReturnObject result=printService.UpdatePrintTempletGroup(ViewTypeConvert.ToWSPrintTempletGroup(printTempletGroup));
            if(result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public void DelPrintTempletGroup(int printTempletGroupId)
        {
            ReturnObject result=printService.DeletePrintTempletGroup(printTempletGroupId);
            if(result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public PrintTempletGroup QueryPrintTempletGroupById(int printTempletGroupId)
        {
            return ViewTypeConvert.ToDBPrintTempletGroup(printService.QueryPrintTempletGroupById(printTempletGroupId));
        }

        public List<PrintTempletGroup> GetAllPrintTempletGroup()
        {
            // The service's groups are converted and then copied into a new list in the order
            // returned.
            PrintTempletGroup[] printTempletGroup = ViewTypeConvert.ToDBPrintTemplets(printService.GetAllPrintTempletGroup());
            List<PrintTempletGroup> liPrintTempletGroup = new List<PrintTempletGroup>();
            foreach (PrintTempletGroup pt in printTempletGroup)
            {
                liPrintTempletGroup.Add(pt);
            }
            return liPrintTempletGroup;

        }

        public List<int> InsertPrintTemplets(PrintTemplet[] printTemplets)
        {
            // Nothing is ever added to this list, so a successful call returns an empty list; only
            // a service error surfaces, and it surfaces as an exception.
            List<int> _insetPrintIds = new List<int>();
            ReturnObject result = printService.InsertPrintTemplets(ViewTypeConvert.ToWSPrintTemplets(printTemplets));
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
            return _insetPrintIds;
        }

        public void UpdatePrintTemplets(PrintTemplet[] printTemplets)
        {
            printService.UpdatePrintTemplets(ViewTypeConvert.ToWSPrintTemplets(printTemplets));
        }

        public void DeletePrintTemplets(int[] printTempletIds)
        {
            printService.DeletePrintTemplets(printTempletIds);
        }

        public List<PrintTemplet> CreatePrintTemplets(int count)
        {
            // The count is forwarded to the service, which builds the new templates; the converted
            // array is then turned into a list.
            return ViewTypeConvert.ToDBPrintTemplets(printService.CreatePrintTemplets(count)).ToList();
        }


        public void DelPrintTempletByGroupId(int groupId)
        {
            ParamObject po = new ParamObject();
            // IsDesign true scopes the delete to design time; each of the bulk deletes below and
            // GetPrintTempletInGroupByFormId set the same flag.
            po.IsDesign = true;
            ReturnObject result = printService.DelPrintTempletByGroupId(po, groupId);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public void DelAllPrintTempletByFormId(int formId)
        {
            ParamObject po = new ParamObject();
            po.IsDesign = true;
            ReturnObject result = printService.DelAllPrintTempletByFormId(po, formId);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public void DelAllPrintTempletByTaskId(int taskId)
        {
            ParamObject po = new ParamObject();
            po.IsDesign = true;
            ReturnObject result = printService.DelAllPrintTempletByTaskId(po, taskId);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public void DelAllPrintTempletByFormIds(int[] formIds)
        {
            ParamObject po = new ParamObject();
            po.IsDesign = true;
            ReturnObject result = printService.DelAllPrintTempletByFormIds(po, formIds);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }


        public List<PrintTemplet> GetPrintTempletInGroupByFormId(int printTempletGroupId, int[] formIds, bool hasData)
        {
            ParamObject po = new ParamObject();
            po.IsDesign = true;
            // formIds and hasData are forwarded unchanged together with the design-time flag, and
            // the service array is converted into a list.
            PrintTempletService.PrintTemplet[] result = printService.GetPrintTempletInGroupByFormId(po, printTempletGroupId, formIds, hasData);
            return ViewTypeConvert.ToDBPrintTemplets(result).ToList();
        }


        //=>>线上控制接口

        public void DelRuntimePrintTempletByFormId(int groupId, int formId)
        {
            // Runtime counterpart of DelPrintTempletByFormId: the service deletes by group and
            // form directly, with no lookup first and no ParamObject.
            ReturnObject result = printService.DeleteRuntimePrintTempletByFormId(groupId, formId);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public int SynchonousPrintTemplet(PrintTemplet printTemplet)
        {
            // Returns the service's integer unchanged; no HasErr check applies here because the
            // service answers with an int, not a ReturnObject.
            return printService.SynchonousPrintTemplet(ViewTypeConvert.ToWSPrintTemplet(printTemplet));
        }

        public int SynchonousPrintTemplets(int printTempletGroupId, int[] nullForms, PrintTemplet[] printTemplets)
        {
            // Templates are converted one at a time into a list sized to the input, which keeps
            // the caller's order in the array sent to the service.
            List<PrintTempletService.PrintTemplet> pts = new List<PrintTempletService.PrintTemplet>(printTemplets.Length);
            foreach (PrintTemplet item in printTemplets)
            {
                pts.Add(ViewTypeConvert.ToWSPrintTemplet(item));
            }
            return printService.SynchonousPrintTemplets(printTempletGroupId, nullForms, pts.ToArray());
        }

        public int SynchonousPrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            return printService.SynchonousPrintTempletGroup(ViewTypeConvert.ToWSPrintTempletGroup(printTempletGroup));
        }


        public int SynchonousAllSchemes()
        {
            // Takes no arguments; both the operation and its integer result come entirely from the
            // service.
            return printService.SynchonousAllSchemes();
        }
    }
}
