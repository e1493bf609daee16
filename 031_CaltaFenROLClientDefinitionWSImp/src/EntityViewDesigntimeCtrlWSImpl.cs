/*
 * Implements the entity-view design-time controller by forwarding each call to a generated SOAP
 * proxy. On the way out, the client's EntityViewDefine objects are converted to the web-service
 * types through Convent.ViewTypeConvert, and results are converted back on the way in. One proxy
 * instance is created in the constructor and shared by every method, so its Url applies to all
 * later calls. Both insert methods read the returned object's HasErr flag and rethrow its
 * ErrMessage as a plain Exception. The other methods return the converted result or nothing. The
 * default-view lookup builds on the by-table query and picks from the list it returns.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ParamCheck;
using CaltaFen.ROL.ParamIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Protocols;
using Convent = CaltaFen.ROL.Client.Webservice.Convent;

namespace CaltaFen.ROL.Client.DefinitionWSImpl {
    public class EntityViewDesigntimeCtrlWSImpl : IEntityViewDesigntimeController {

        /// <summary>
        /// Proxy for the remote entity-view service, created once per controller and reused by
        /// every call, so it holds the endpoint for the instance's lifetime.
        /// </summary>
        private Webservice.EntityViewService.EntityViewService evService;

        /// <summary>
        /// Leaves the proxy on whatever endpoint the generated class carries by default.
        /// </summary>
        public EntityViewDesigntimeCtrlWSImpl() {
            evService = new Webservice.EntityViewService.EntityViewService();
        }

        public EntityViewDesigntimeCtrlWSImpl(string url) {
            evService = new Webservice.EntityViewService.EntityViewService();
            // A null or empty url keeps the proxy's default endpoint instead of overwriting it.
            if (!string.IsNullOrEmpty(url)) {
                evService.Url = url;
            }
        }

        #region IEntityViewDesigntimeController 成员

        public EntityViewDefine CreateEntityView() {
            return Convent.ViewTypeConvert.ToDBEntityViewDefine(evService.CreateEntityView());
        }

        public int InsertEntityView(EntityViewDefine entityView) {
            var wsEntityView = Convent.ViewTypeConvert.ToWSEntityViewDefine(entityView);
            var returnObject = evService.InsertEntityView(wsEntityView);

            // The service reports failure in its return object rather than through a SOAP fault,
            // so HasErr must be checked here or the failure would pass silently.
            if (returnObject.HasErr) {
                throw new Exception(returnObject.ErrMessage);
            }

            return 0;
        }

        public void UpdateEntityView(EntityViewDefine entityView) {
            evService.UpdateEntityView(Convent.ViewTypeConvert.ToWSEntityViewDefine(entityView));
        }

        public void DeleteEntityView(int entityViewId) {
            evService.DeleteEntityView(entityViewId);
        }

        public EntityViewDefine QueryEntityView(int entityViewId) {
            var entityView = evService.QueryEntityViewById(entityViewId);
            return Convent.ViewTypeConvert.ToDBEntityViewDefine(entityView);
        }

        public List<EntityViewDefine> GetAllEntityView() {
            var evs = evService.GetAllEntityView();
            // ToList materialises the converted sequence into a new list that the caller owns.
            return Convent.ViewTypeConvert.ToEntityViewDefines(evs).ToList();
        }

        public List<EntityViewDefine> GetEntityViewByTable(int tableId) {
            var dataRegions = evService.GetEntityViewByTable(tableId);
            return Convent.ViewTypeConvert.ToEntityViewDefines(dataRegions).ToList();
        }

        /// <summary>
        /// Costs one remote call through GetEntityViewByTable. It scans in the order the service
        /// returned and takes the first view with IsDefault set. It returns null when the table has
        /// no views or none is marked default.
        /// </summary>
        public EntityViewDefine GetDefaultEntityViewByTable(int tableId) {
            EntityViewDefine entityViewDefine = null;
            foreach (var ev in GetEntityViewByTable(tableId)) {
                if (ev.IsDefault) {
                    entityViewDefine = ev;
                    break;
                }
            }

            return entityViewDefine;
        }

        public List<EntityViewDefine> GetRefrencedEntityViewByField(FieldDefine field) {
            throw new NotImplementedException();
        }


        #endregion

        #region IEntityViewDesigntimeController 成员

        public List<int> InsertEntityViewDefines(EntityViewDefine[] entityViewDefines) {
            // Converts element by element into an array of the same length, keeping the caller's
            // order; a null array throws on Length before any remote call.
            Webservice.EntityViewService.EntityViewDefine[] wsEvDefines = new Webservice.EntityViewService.EntityViewDefine[entityViewDefines.Length];
            for (int i = 0; i < wsEvDefines.Length; i++) {
                wsEvDefines[i] = Convent.ViewTypeConvert.ToWSEntityViewDefine(entityViewDefines[i]);
            }

            List<int> ids = new List<int>();
            var re = evService.InsertEntityViewDefines(wsEvDefines);
            if (re.HasErr) {
                throw new Exception(re.ErrMessage);
            }

            return ids;
        }

        public void UpdateEntityViewDefines(EntityViewDefine[] entityViewDefines) {
            // Same conversion as the batch insert, one web-service object per input element at the
            // same index.
            Webservice.EntityViewService.EntityViewDefine[] wsEvDefines = new Webservice.EntityViewService.EntityViewDefine[entityViewDefines.Length];
            for (int i = 0; i < wsEvDefines.Length; i++) {
                wsEvDefines[i] = Convent.ViewTypeConvert.ToWSEntityViewDefine(entityViewDefines[i]);
            }

            evService.UpdateEntityViewDefines(wsEvDefines);
        }

        public void DeleteEntityViewDefines(int[] entityViewIds) {
            // Null or empty input returns at once, so the service is never called with nothing to
            // delete.
            if (entityViewIds == null || entityViewIds.Length == 0) {
                return;
            }

            evService.DeleteEntityViewDefines(entityViewIds);

        }

        #endregion

        #region IEntityViewDesigntimeController 成员


        public List<EntityViewDefine> CreateDataRegionDefines(int count) {
            List<EntityViewDefine> dataRegions = new List<EntityViewDefine>();
            // count is passed straight to the service. Each returned object is converted in turn,
            // so the list has as many entries as the service sent back.
            var wsDataRegions = evService.CreateDataRegionDefines(count);

            foreach (var dataRegion in wsDataRegions) {
                dataRegions.Add(Convent.ViewTypeConvert.ToDBEntityViewDefine(dataRegion));
            }

            return dataRegions;
        }

        #endregion

        #region IEntityViewDesigntimeController 成员


        public List<EntityViewDefine> GetEntityViewsByTable(int[] tableIds) {
            // Null and empty input are kept distinct, and neither reaches the service. Null yields
            // null, while an empty array yields a new empty list.
            if (tableIds == null) {
                return null;
            } else if (tableIds.Length == 0) {
                return new List<EntityViewDefine>();
            }
            
            var evs = evService.GetEntityViewsByTable(tableIds);
            return Convent.ViewTypeConvert.ToEntityViewDefines(evs).ToList();
        }

        #endregion
    }
}
