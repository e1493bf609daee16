/*
 * Reads task, form group, form, data region, data link, field, table and entity view definitions
 * from runtime controllers and assembles query parameters from them. The controllers come from the
 * factories or from DefaultDataAccessProvider inside each method, and the class itself keeps no
 * state between calls. Most enum lookups walk down the hierarchy task → form group → form → region
 * → link, following each link's SelectorViewID, or follow each table field's ReferField to an Enum
 * table. The range methods parse a range string with QTaskGroup.AnalRange and fill the parsed
 * QTaskGroup tree in place through QFormGroupLoadData and QFormLoadData. The GetRegionEnumBy…
 * walkers only read that tree, so they see regions only after it has been loaded, for example by
 * GetQTaskGroupByRange with needdata set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;


namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Has no fields, so instances carry nothing between calls; every lookup obtains its controller
    /// inside the method that needs it.
    /// </summary>
    public class QueryParaController : IQueryParaController
    {
        /// <summary>
        /// The controller is built from the caller's context, so the task list comes from that
        /// context-aware controller rather than the plain view controller used elsewhere.
        /// </summary>
        public IList<TaskDefine> getAllTaskDefine(IContext context)
        {
            IRunTimeViewCtlWithAuthority viewctl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);

            return viewctl.GetAllTaskDefines();
            

        }

        /// <summary>
        /// A null result from this lookup is what getEntityViewByTask reports as missing
        /// permission, and what GetQTaskGroupByRange uses to skip a task.
        /// </summary>
        public TaskDefine getTasDefinekById(int taskid, IContext context)
        {
            IRunTimeViewCtlWithAuthority viewctl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            
            return viewctl.QueryTaskDefine(taskid);
        }

        /// <summary>
        /// Takes no context, so no authority-aware controller is involved;
        /// GetAllRegionsByParseRange and GetQTaskGroupByRange use it to seed a task whose parsed
        /// range lists no form groups.
        /// </summary>
        public IList<FormGroup> getFormGroupsbyTask(int taskid)
        {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllFormGroupsInTask(taskid);
        }
        
        /// <summary>
        /// Supplies the form list that getEnumTablesByTask and getEnumViewsByTask walk.
        /// </summary>
        public IList<FormDefine> getAllFormbyTask(int taskid)
        {
                        IList<FormDefine>  res = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryAllFormDefinesByTask(taskid);
                        return res;
                   
        }

        /// <summary>
        /// Makes the same QueryAllFormDefinesByTask call as getAllFormbyTask, so both return the
        /// same list.
        /// </summary>
        public IList<FormDefine> GetAllRootFormsByTask(int taskid)
        {
                       return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryAllFormDefinesByTask(taskid);
                       


        }

        /// <summary>
        /// Uses QueryRootGroupsByTask, a different controller call from the GetAllFormGroupsInTask
        /// used by getFormGroupsbyTask.
        /// </summary>
        public IList<FormGroup> GetAllRootFormGroupsByTask(int taskid)
        {
                       return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryRootGroupsByTask(taskid);
                       


        }

        /// <summary>
        /// Child groups of one group; QFormGroupLoadData uses it to expand a group that came with
        /// neither children nor forms.
        /// </summary>
        public IList<FormGroup> getFormGroupsByParent(int parentid)
        {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetChildFormGroups(parentid);
        }

        /// <summary>
        /// QFormGroupLoadData and GetQTaskGroupByRange use this to refresh a parsed group shell
        /// with its stored definition before loading it.
        /// </summary>
        public FormGroup getFormGroupById(int id)
        {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormGroup(id);
        }
        /// <summary>
        /// QFormGroupLoadData refreshes each form with this and leaves the shell unchanged when the
        /// lookup returns null.
        /// </summary>
        public FormDefine getFormDefineById(int id)
        {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(id);
        }
        /// <summary>
        /// QFormLoadData refreshes each region that is already listed with this lookup.
        /// </summary>
        public DataRegionDefine getDataRegionDefineById(int id)
        {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataRegionDefine(id);
        }
        /// <summary>
        /// Calls GetAllFormsInGroup without the extra argument; QFormGroupLoadData uses this
        /// variant to fill an empty FormList.
        /// </summary>
        public IList<FormDefine> getFormDefinesByGroup(int groupid)
        {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllFormsInGroup(groupid);
        }

        /// <summary>
        /// Passes true as the extra argument of GetAllFormsInGroup, unlike getFormDefinesByGroup;
        /// getEnumTablesByFormGroup and getEnumViewsByFormGroup use this variant.
        /// </summary>
        public IList<FormDefine> getAllFormDefinesByGroup(int groupid)
        {

            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllFormsInGroup(groupid, true);
        }

        /// <summary>
        /// Regions of a form in the controller's order; the form-level enum methods and
        /// QFormLoadData iterate this list.
        /// </summary>
        public IList<DataRegionDefine> getDataRegioByForm(int formid)
        {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllRegionsInForm(formid);
        }

        /// <summary>
        /// Links of a region; each region-level method below walks this list once, in order.
        /// </summary>
        public IList<DataLinkDefine> getDataLinkByRegion(int regionid)
        {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllLinksInRegion(regionid);
        }
        
        public DataLinkDefine getDataLinkById(int linkid)
        {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataLinkDefine(linkid);
        }
        /// <summary>
        /// Reads the link's LinkExpression as the decimal id of a field: an expression of "42"
        /// looks up field 42. An expression that int.Parse cannot read throws FormatException, and
        /// a null expression throws ArgumentNullException.
        /// </summary>
        public FieldDefine getFieldDefineByDataLink(int linkid)
        {
            DataLinkDefine linkdef = this.getDataLinkById(linkid);
            int fieldid = int.Parse(linkdef.LinkExpression);
            return  DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldDefine(fieldid);
            
        }

        /// <summary>
        /// Does one field lookup per link, in link order, and drops fields the controller returns
        /// as null, so the result can be shorter than the link list.
        /// </summary>
        public IList<FieldDefine> getFieldDefinesByRegion(int regionid)
        {
            IList<FieldDefine> result = new List<FieldDefine>();
            IList<DataLinkDefine> links=this.getDataLinkByRegion(regionid);
            foreach (var link in links)
            {
                var newdefine = this.getFieldDefineByDataLink(link.ID);
                if(newdefine!=null)
                result.Add(newdefine); 
            
            }

            return result;
        }
        public FieldDefine getfieldDefinebyId(int id)
        {
            return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldDefine(id);
        }
        public TableDefine getTableDefineById(int id)
        { 
         return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(id);
        }

        /// <summary>
        /// Follows only links with a positive SelectorViewID: the selector view gives a table, and
        /// that table is kept only when it is non-null and of kind Enum. Repeats are not removed,
        /// so two links to views of the same table add it twice.
        /// </summary>
        public IList<TableDefine> getEnumTablesByDataRegion(int regionid)
        {
            IList<TableDefine> result = new List<TableDefine>();
            IList<DataLinkDefine> links = this.getDataLinkByRegion(regionid);
            foreach (var link in links)
            {
                if (link.SelectorViewID > 0)
                {
                    var newview = this.GetEntityViewDefineById(link.SelectorViewID);
                    var newtable = this.getTableDefineById(newview.TableID);
                    if (newtable != null && newtable.Kind == TableKind.Enum)
                    result.Add(newtable);
                    
                }
            }
            return result;
        
        
        }
        /// <summary>
        /// Concatenates the per-region results in region order and keeps any repeats.
        /// </summary>
        public IList<TableDefine> getEnumTablesByForm(int formid)
        {
            IList<TableDefine> result = new List<TableDefine>();
            IList<DataRegionDefine> regions = this.getDataRegioByForm(formid);
            foreach (var region in regions)
            {
                IList<TableDefine> subtables = this.getEnumTablesByDataRegion(region.ID);
                foreach (var tab in subtables)
                {
                    result.Add(tab);
                }
            }
            return result;
        }
        /// <summary>
        /// Concatenates per-form results over getAllFormDefinesByGroup, the variant that passes
        /// true, and keeps any repeats.
        /// </summary>
        public IList<TableDefine> getEnumTablesByFormGroup(int groupid)
        {
            IList<TableDefine> result = new List<TableDefine>();
            IList<FormDefine> forms = this.getAllFormDefinesByGroup(groupid);
            foreach (var form in forms)
            {
               IList<TableDefine> subtables=this.getEnumTablesByForm(form.ID);
                foreach (var tab in subtables)
                {
                    result.Add(tab);
                }
            }
            return result;
        
        
        }
        /// <summary>
        /// Concatenates per-form results in the order of the given list; an empty list gives an
        /// empty result.
        /// </summary>
        public IList<TableDefine> getEnumTablesByForms(IList<FormDefine> forms)
        {
            IList<TableDefine> result = new List<TableDefine>();
            foreach (var form in forms)
            {
                IList<TableDefine> subtables = this.getEnumTablesByForm(form.ID);
                foreach (var tab in subtables)
                {
                    result.Add(tab);
                }
            }
            return result;
        
        
        }

        /// <summary>
        /// Covers every form the task query returns, whatever group each form sits in.
        /// </summary>
        public IList<TableDefine> getEnumTablesByTask(int taskid)
        {
           IList<FormDefine> forms=this.getAllFormbyTask(taskid);
            return this.getEnumTablesByForms(forms);
        
        }

         /// <summary>
         /// Starts from the task's master entity views instead of its forms, so it inherits the
         /// exception getEntityViewByTask throws when the task lookup returns null.
         /// </summary>
         public IList<TableDefine> getEntityEnumTablesByTask(int taskid,IContext context)
        {
            IList<TableDefine> result = new List<TableDefine>();

            var entityviews = this.getEntityViewByTask(taskid, context);
            foreach (var entityview in entityviews)
            {
                IList<TableDefine> subtables = this.getEnumTablesByEntityView(entityview.ID);
                foreach (var tab in subtables)
                {
                    result.Add(tab);
                }
            }
            return result;
         
         }


        /// <summary>
        /// Takes each field of the view's table whose ReferField is positive, looks up the
        /// referenced field, and keeps that field's owning table when it is an Enum. A table
        /// referenced by two fields appears twice.
        /// </summary>
        public IList<TableDefine> getEnumTablesByEntityView(int viewid)
        {

            IList<TableDefine> result = new List<TableDefine>();
            TableDefine table = this.getTableDefineByView(viewid);
            var fields = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(table.ID);
            foreach (var field in fields )
            {
                if (field.ReferField > 0)
                {
                    FieldDefine reffield = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldDefine(field.ReferField);
                   TableDefine table2 = this.getTableDefineById(reffield.OwnerTableID);

                    if (table2 != null && table2.Kind == TableKind.Enum)
                        result.Add(table2);

                    
                        
                
                }
            
            }
            return result;
        
        }

        /// <summary>
        /// Resolves the view first and then the view's TableID.
        /// </summary>
        public TableDefine getTableDefineByView(int viewid)
        {
            QEntityView view=this.GetEntityViewDefineById(viewid);
            return this.getTableDefineById(view.TableID);
        }

        public List<QueryBaseInfo> getTableDatasFromView(int tableid)
        {
            TableDefine td=this.getTableDefineById(tableid);
            var view=this.GetDefaultEntityViewByTable(tableid);
            return null;
        }

        /// <summary>
        /// Turns the task's MasterEntitiesID into wrapped views, in that order. A null task from
        /// the context's controller throws an Exception whose message says there is no permission
        /// for that task. Every caller of this method therefore passes that exception on.
        /// </summary>
        public IList<CaltaFen.ROL.Query.QEntityView> getEntityViewByTask(int taskid, IContext context)
        {
            IList<QEntityView> result = new List<QEntityView>();
            TaskDefine taskdef = this.getTasDefinekById(taskid, context);
            if (taskdef == null)
            {
                throw new Exception("对任务【"+taskid+"】没有权限");
            
            }
            else
            {
                foreach (var viewid in taskdef.MasterEntitiesID)
                {
                    QEntityView view = this.GetEntityViewDefineById(viewid);
                    result.Add(view);
                }
            
            }

            return result;
        }

        /// <summary>
        /// Walks views until it meets an enumeration table whose single business key field is an
        /// aggregate key, then stops and returns that view, or null when none matches.
        /// </summary>
        public QEntityView getSQEntityViewByTask(int taskid, IContext context)
        {

            IList<QEntityView> views = this.getEntityViewByTask(taskid, context);
            QEntityView result = null;
            // The first qualifying view in MasterEntitiesID order wins; later views are not
            // examined.
            foreach (var x in views)
            {
                TableDefine tdef = this.getTableDefineByView(x.ID);
                if (tdef.Kind == TableKind.Enum)
                {
                    // BizKeyFieldsID[0] is read only after BizKeyFieldCount has been found to be
                    // exactly 1, so Enum tables with zero or several business key fields are
                    // passed over.
                    if (tdef.BizKeyFieldCount == 1)
                        {
                            FieldDefine fdef = this.getfieldDefinebyId(tdef.BizKeyFieldsID[0]);
                            if (fdef.ValueType == FieldValueType.AggregateKey)
                            {
                                result = x;
                                break;
                            }
                        }
                }

                
            
            
            }
            return result;
             
        }

        /// <summary>
        /// Each call returns a new wrapper with an empty RefFields, so setting RefFields on one
        /// result leaves other results untouched.
        /// </summary>
        public QEntityView GetEntityViewDefineById(int id)
        {
            EntityViewDefine tdef =DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(id);
            QEntityView qtdef = new QEntityView(tdef);
            
            return qtdef;
            

        }

        /// <summary>
        /// Wraps each view of the table one by one, keeping the controller's order.
        /// </summary>
        public IList<QEntityView> GetEntityViewByTable(int tableid)
        {
            IList<QEntityView> result = new List<QEntityView>();
            IList<EntityViewDefine> acolllection = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetEntityViewByTable(tableid);
            foreach (var view in acolllection)
            {
                result.Add(new QEntityView(view));
            }
            return result;
             
        }

        /// <summary>
        /// Every enum view built from a field reference in getEnumViewsByTable comes from this
        /// lookup, so those views are the table's default view.
        /// </summary>
        public QEntityView GetDefaultEntityViewByTable(int tableid)
        {
            EntityViewDefine tdef = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(tableid);

            return new QEntityView(tdef);


        }

        /// <summary>
        /// Uses the same link filter as getEnumTablesByDataRegion, but returns the selector view
        /// itself with RefFields set to the link's LinkExpression. For example, a qualifying link
        /// whose expression is "17" yields a view whose RefFields is "17".
        /// </summary>
        public IList<QEntityView> getEnumViewsByDataRegion(int regionid)
        {
            IList<QEntityView> result = new List<QEntityView>();
            IList<DataLinkDefine> links = this.getDataLinkByRegion(regionid);
            foreach (var link in links)
            {
                if (link.SelectorViewID > 0)
                {
                    EntityViewDefine newview = this.GetEntityViewDefineById(link.SelectorViewID);
                    var newtable = this.getTableDefineById(newview.TableID);
                    if (newtable != null && newtable.Kind == TableKind.Enum)
                    { 
                        // The view is wrapped again in a fresh QEntityView before RefFields is set
                        // on it.
                        QEntityView newview2 = new QEntityView(newview);
                        newview2.RefFields = link.LinkExpression;
                        result.Add(newview2);
                    
                    }
                    
                }
            }
            return result;


        }
        /// <summary>
        /// Concatenates the per-region views in region order without merging repeats; the merging
        /// is left to the task-group methods.
        /// </summary>
        public IList<QEntityView> getEnumViewsByForm(int formid)
        {
            IList<QEntityView> result = new List<QEntityView>();
            IList<DataRegionDefine> regions = this.getDataRegioByForm(formid);
            foreach (var region in regions)
            {
                IList<QEntityView> subviews = this.getEnumViewsByDataRegion(region.ID);
                foreach (var tab in subviews)
                {
                    result.Add(tab);
                }
            }
            return result;
        }


        /// <summary>
        /// Uses getAllFormDefinesByGroup, the variant that passes true, to pick the forms.
        /// </summary>
        public IList<QEntityView> getEnumViewsByFormGroup(int groupid)
        {
            IList<QEntityView> result = new List<QEntityView>();
            IList<FormDefine> forms = this.getAllFormDefinesByGroup(groupid);
            foreach (var form in forms)
            {
                IList<QEntityView> subviews = this.getEnumViewsByForm(form.ID);
                foreach (var view in subviews)
                {
                    result.Add(view);
                }
            }
            return result;


        }
        public IList<QEntityView> getEnumViewsByForms(IList<FormDefine> forms)
        {
            IList<QEntityView> result = new List<QEntityView>();
            foreach (var form in forms)
            {
                IList<QEntityView> subviews = this.getEnumViewsByForm(form.ID);
                foreach (var view in subviews)
                {
                    result.Add(view);
                }
            }
            return result;


        }

        /// <summary>
        /// Gathers views referenced from the task's forms; getEntityEnumViewsByTask gathers them
        /// from the task's master entity tables instead.
        /// </summary>
        public IList<QEntityView> getEnumViewsByTask(int taskid)
        {
            IList<FormDefine> forms = this.getAllFormbyTask(taskid);
            return this.getEnumViewsByForms(forms);

        }
        /// <summary>
        /// Gives one list entry per referencing field of each master view, with no merging;
        /// GetEntityEnumByQTaskGroup merges the entries by view ID later.
        /// </summary>
        public IList<QEntityView> getEntityEnumViewsByTask(int taskid, IContext context)
        {
            IList<QEntityView> result = new List<QEntityView>();

            var entityviews = this.getEntityViewByTask(taskid, context);
            foreach (var entityview in entityviews)
            {
                IList<QEntityView> subviews = this.getEnumViewsByEntityView(entityview.ID);
                foreach (var view in subviews)
                {
                    result.Add(view);
                }
            }
            return result;

        }


        /// <summary>
        /// Resolves the view's table and collects the enum views referenced by that table's fields.
        /// </summary>
        public IList<QEntityView> getEnumViewsByEntityView(int viewid)
        {

            
            return this.getEnumViewsByTable(this.getTableDefineByView(viewid));

           
        }

        /// <summary>
        /// For each field with a positive ReferField, the referenced field is looked up and skipped
        /// when missing. When its owning table is an Enum, that table's default view is added.
        /// </summary>
        public IList<QEntityView> getEnumViewsByTable(TableDefine table)
        {
            IList<QEntityView> result = new List<QEntityView>();

            var fields = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(table.ID);
            foreach (var field in fields)
            {
                if (field.ReferField > 0)
                {
                    FieldDefine reffield = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldDefine(field.ReferField);
                    if (reffield != null)
                    {
                        TableDefine table2 = this.getTableDefineById(reffield.OwnerTableID);

                        if (table2 != null && table2.Kind == TableKind.Enum)
                        {
                            EntityViewDefine tdef = this.GetDefaultEntityViewByTable(table2.ID);
                            QEntityView qtdef = new QEntityView(tdef);
                            // RefFields holds the id of the referencing field, not ReferField:
                            // field 12 referring to an enum field 40 yields RefFields "12".
                            qtdef.RefFields = field.ID.ToString();

                            result.Add(qtdef);
                        }
                    }




                }

            }
            return result;


        }

        /// <summary>
        /// The data of the view's table, as getTableDatasFromView gives it.
        /// </summary>
        public IList<QueryBaseInfo> getEntityDataFromView(int viewid)
        {
            TableDefine table = this.getTableDefineByView(viewid);
            return table == null ? null : this.getTableDatasFromView(table.ID);
        }

        /// <summary>
        /// The tasks that the range string names (see QTaskGroup.AnalRange); a task that no
        /// longer exists is skipped.
        /// </summary>
        public IList<TaskDefine> GetTasksByParseRange(string range)
        {
            QTaskGroup taskgroup = new QTaskGroup();
            taskgroup.Range = range;
            taskgroup.AnalRange();
            // The task ids come from the parsed range, and the plain view controller decides which
            // of them still exist, so no context filtering happens here.
            IRunTimeViewController viewctl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            List<TaskDefine> result = new List<TaskDefine>();
            foreach (QTaskDefine task in taskgroup.TaskList)
            {
                TaskDefine taskdef = viewctl.QueryTaskDefine(task.ID);
                if (taskdef != null)
                {
                    result.Add(taskdef);
                }
            }
            return result;
        }

        /// <summary>
        /// The data regions under the range string: the regions it names, or, where it stops at a
        /// task, group or form, every region below that (loaded as GetQTaskGroupByRange loads
        /// them). Each region is given once.
        /// </summary>
        public IList<DataRegionDefine> GetAllRegionsByParseRange(string renge)
        {
            QTaskGroup taskgroup = new QTaskGroup();
            taskgroup.Range = renge;
            taskgroup.AnalRange();
            List<DataRegionDefine> result = new List<DataRegionDefine>();
            foreach (QTaskDefine task in taskgroup.TaskList)
            {
                // A task that the range names without groups is seeded with all of the task's form
                // groups, so naming only a task expands to all its regions.
                if (task.TaskFormGroup.ChildLIst.Count == 0)
                {
                    foreach (FormGroup child in this.getFormGroupsbyTask(task.ID))
                    {
                        QFormGroup qgroup = new QFormGroup();
                        qgroup.CopyFrom(child);
                        task.TaskFormGroup.ChildLIst.Add(qgroup);
                    }
                }
                // QFormGroupLoadData fills forms and regions in place on the parsed tree, and
                // CollectRegions then reads that same tree.
                foreach (QFormGroup group in task.TaskFormGroup.ChildLIst)
                {
                    this.QFormGroupLoadData(group);
                    this.CollectRegions(group, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Depth-first: a group's forms are read before its child groups. A region reached through
        /// more than one path is added only at its first occurrence, matched by ID.
        /// </summary>
        private void CollectRegions(QFormGroup group, List<DataRegionDefine> result)
        {
            foreach (QFormDefine form in group.FormList)
            {
                foreach (QDataRegion region in form.Valuelist)
                {
                    // Seeding with every group of a task and also recursing into children can
                    // reach the same region twice, so the ID check keeps the list unique.
                    if (!result.Exists(r => r.ID == region.ID))
                    {
                        result.Add(region);
                    }
                }
            }
            foreach (QFormGroup child in group.ChildLIst)
            {
                this.CollectRegions(child, result);
            }
        }

        public IList<DataAreaDefine> getAllDataAreaDefines()
        {
            return DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController().GetAllActiveDataAreas();
        }



        /// <summary>
        /// An empty Valuelist is filled with copies of all the form's regions. A non-empty one
        /// keeps its membership, and each listed region is only refreshed from its stored
        /// definition, so no regions are added to it.
        /// </summary>
        private void QFormLoadData(QFormDefine form)
        {
            if (form.Valuelist.Count == 0)
            {
                IList<DataRegionDefine> regions = this.getDataRegioByForm(form.ID);
                foreach (var region in regions)
                {
                    QDataRegion qdata = new QDataRegion();
                    qdata.CopyFrom(region);
                    form.Valuelist.Add(qdata);
                }
            
            }
            else
            for (int k = 0; k < form.Valuelist.Count; k++)
            {
                QDataRegion region = form.Valuelist[k];
                DataRegionDefine regiondef = this.getDataRegionDefineById(region.ID);
                region.CopyFrom(regiondef);
            }
        }

        /// <summary>
        /// Fills a group in place, recursively: forms first, each refreshed and given its regions,
        /// then child groups. Group and form shells that came from a parsed range keep their
        /// membership.
        /// </summary>
        private void QFormGroupLoadData(QFormGroup group)
        {

            // hasform is captured before the form fill. A group whose forms are fetched here can
            // still gain child groups, while a group that arrived with forms keeps its child list
            // as it is.
            bool hasform=(group.FormList.Count > 0);
            if (group.FormList.Count == 0)
            {
                IList<FormDefine> subchilds = this.getFormDefinesByGroup(group.ID);
                foreach (var sc in subchilds)
                {
                    QFormDefine fg = new QFormDefine();
                    fg.CopyFrom(sc);
                    group.FormList.Add(fg);
                }
            }
            for (int k = 0; k < group.FormList.Count ; k++)
            {
                QFormDefine form = group.FormList[k];
                FormDefine formdef = this.getFormDefineById(form.ID);
                // A form whose definition lookup returns null keeps its parsed fields but is still
                // loaded with regions.
                if (formdef != null)
                {
                    form.CopyFrom(formdef);
                }
                QFormLoadData(form);
            }
            
            // Example: a range that names group 5 with form 9 gives a non-empty FormList, so no
            // child groups are fetched. Naming group 5 alone fetches both its forms and its
            // children.
            if (group.ChildLIst.Count == 0 && hasform == false)
            {
                IList<FormGroup> childs = this.getFormGroupsByParent(group.ID);
                foreach (var child in childs)
                {
                    QFormGroup qgroup = new QFormGroup();
                    qgroup.CopyFrom(child);
                    group.ChildLIst.Add(qgroup);
                }
            }
            // Every child, whether fetched here or named by the range, is refreshed and recursed
            // into, so the recursion depth follows the depth of the form group tree.
            for (int j = 0; j < group.ChildLIst.Count ; j++)
            {
                QFormGroup qgroup = group.ChildLIst[j];
                FormGroup grouproot = this.getFormGroupById(qgroup.ID);
                qgroup.CopyFrom(grouproot);
                QFormGroupLoadData(qgroup);
            }

        }

        /// <summary>
        /// Parses the range string into task shells; with needdata, each task the caller can access
        /// is filled with its form groups, forms and regions and the group is marked Loaded.
        /// </summary>
        public QTaskGroup GetQTaskGroupByRange(string range, bool needdata,IContext context)
        {
            QTaskGroup result = new QTaskGroup();
            
            result.Range = range;
            result.AnalRange();
            if (needdata)
            {


                // A task the context cannot see stays as a parsed shell in TaskList because of the
                // continue. Loaded is still set to true afterwards.
                for (int i = 0; i < result.TaskList.Count; i++)
                {
                    QTaskDefine taskdef = result.TaskList[i];
                    TaskDefine taskrootdef = this.getTasDefinekById(taskdef.ID,context);
                    if (taskrootdef != null)
                    { 
                    taskdef.CopyFrom(taskrootdef);
                    
                    }
                    else
                    {
                        continue;
                    }
                    // Groups named by the range are refreshed and loaded one by one.
                    if (taskdef.TaskFormGroup.ChildLIst.Count > 0)
                    { 
                        for (int j = 0; j < taskdef.TaskFormGroup.ChildLIst.Count; j++)
                        {
                            QFormGroup group = taskdef.TaskFormGroup.ChildLIst[j];
                            FormGroup grouproot = this.getFormGroupById(group.ID);
                            group.CopyFrom(grouproot);
                            QFormGroupLoadData(group);
                        }
                    
                    }
                    else
                    {
                        // With no named groups, every group of the task is attached and the task's
                        // own TaskFormGroup is loaded. That load also fetches forms by the
                        // TaskFormGroup's own ID and then recurses into the attached groups.
                        IList<FormGroup> childs = this.getFormGroupsbyTask(taskdef.ID);

                        foreach (var child in childs)
                        {
                            QFormGroup qgroup = new QFormGroup();
                            qgroup.CopyFrom(child);
                            taskdef.TaskFormGroup.ChildLIst.Add(qgroup);
                        }
                        this.QFormGroupLoadData(taskdef.TaskFormGroup);
                    
                    }


                }
                result.Loaded = true;
            }
            return result;

        }
        /// <summary>
        /// Gives the range text for a task group, as QTaskGroup.BuildRange produces it.
        /// </summary>
        public string GetRangeByQTaskGroup(QTaskGroup taskgroup)
        {
            return taskgroup.BuildRange();
        }

        /// <summary>
        /// Returns the master views of the first task only when the group holds exactly one task. A
        /// null group or an empty task list gives an empty list. With several tasks,
        /// getEntityViewByTask still runs for the first task and can still throw, but nothing is
        /// added.
        /// </summary>
        public IList<QEntityView> GetEntityViewByQTaskGroup(QTaskGroup taskgroup, IContext context)
        {
            List<QEntityView> result = new List<QEntityView>();
            if (taskgroup == null)
                return result;
            if (taskgroup.TaskList.Count == 0)
                return result;
                QTaskDefine taskdef = taskgroup.TaskList[0];
                var vf = this.getEntityViewByTask(taskdef.ID, context);
                for (int j = 0; j < vf.Count; j++)
                {
                    if (taskgroup.TaskList.Count == 1)
                        result.Add(vf[j]);

                }
           

             return result;
          
        }
        /// <summary>
        /// Merges the entity-side enum views of all tasks by view ID. The first occurrence is kept,
        /// and later occurrences append their RefFields to it. ids and result grow together, so an
        /// index found in ids is the same index in result.
        /// </summary>
        public IList<QEntityView> GetEntityEnumByQTaskGroup(QTaskGroup taskgroup, IContext context)
        {
            IList<QEntityView> result = new List<QEntityView>();

            IList<int> ids = new List<int>();
            for (int i = 0; i < taskgroup.TaskList.Count; i++)
            {
                    QTaskDefine taskdef = taskgroup.TaskList[i];
                    var enums = this.getEntityEnumViewsByTask(taskdef.ID, context);
                    for (int j = 0; j < enums.Count; j++)
                    {
                        QEntityView enumview = enums[j];
                        int exitindex = ids.IndexOf(enumview.ID);
                        if (exitindex < 0)
                        {
                            result.Add(enumview);
                            ids.Add(enumview.ID);
                        }
                        else
                        { 
                            QEntityView existingView=result[exitindex];
                            // Trailing commas are trimmed before joining. Example: view 7 first
                            // seen with "12" and then with "30" ends as "12,30", and the kept view
                            // object itself is changed.
                            existingView.RefFields = existingView.RefFields.TrimEnd(new char[] { ',' }) +"," + enumview.RefFields;
                        
                        
                        }




                    }
            
            
            }
            return result;

        }


        /// <summary>
        /// 获取公共逻辑表维护视图列表
        /// </summary>
        /// <param name="context"></param>
        public IList<QEntityView> GetEntityViewsOfPublicLogicTable(IContext context)
        {
            var defmgr = DataDefinitionsManagerFactory.NewInstance();//获取数据库定义管理对象
            var datadefconfig = defmgr.GetRuntimeController();//获取数据库定义配置元对象

            // Only these three fixed table codes are looked up, and a code the controller does not
            // find is skipped, so fewer tables may be covered.
            var tableCodes = new List<string> { "SYS_DATASTATE", "SYS_DATASTATERECORD", "SYS_CHECK_STATE" };//获取公共逻辑表编码

            var tables = new List<TableDefine>();

            foreach (var tableCode in tableCodes) {//遍历公共逻辑表并存入列表中
                var table = datadefconfig.QueryTableDefineByCode(tableCode);

                if (table != null) {

                    tables.Add(table);
                }
            }

            /*SelectMany 通过对输入序列的每个元素调用一对多转换函数，将该序列投影成IEnumerable序列中的所有项。*/
            return tables.SelectMany(t =>
            {
                // Each table adds the enum default views that its referencing fields point to, in
                // table order, with no merging of repeats.
                return getEnumViewsByTable(t);
            }).ToList();
        }

        private ICollection<TableDefine> getTablesByTaskId(int taskId)
        {
            var defmgr = DataDefinitionsManagerFactory.NewInstance();//获取数据库定义管理对象
            var datadefconfig = defmgr.GetRuntimeController();//获取数据库定义配置元对象

            return datadefconfig.QueryAllTableDefineByTask(taskId);
        }


        /// <summary>
        /// Static, and returns the controller's EntityViewDefine as it is, without the QEntityView
        /// wrapper.
        /// </summary>
        public static EntityViewDefine GetEntityViewDefine(int viewId)
        {
            var defmgr = DataDefinitionsManagerFactory.NewInstance();//获取数据库定义管理对象
            var controller = defmgr.GetEntityViewRuntimeController();//获取视图配置元对象
            var entityview = controller.QueryEntityView(viewId);//通过视图id获取视图定义元数据

            return entityview;
        }

        /// <summary>
        /// Static counterpart of GetDefaultEntityViewByTable that returns the definition unwrapped.
        /// </summary>
        public static EntityViewDefine GetDefaultView(int tableId){

            var defmgr = DataDefinitionsManagerFactory.NewInstance();//获取数据库定义管理对象
            var controller = defmgr.GetEntityViewRuntimeController();//获取视图配置元对象
            return controller.GetDefaultEntityViewByTable(tableId);
        }

        /// <summary>
        /// Appends the region's selector-based enum views to the caller's list in link order,
        /// without merging; views is only added to and never replaced.
        /// </summary>
        private void GetRegionEnumByQDataRegion(QDataRegion region, ref IList<QEntityView> views)
        {

            IList<QEntityView> result = this.getEnumViewsByDataRegion(region.ID);//获取数据区域引用的枚举表集合
            foreach (var view in result)
            {
                views.Add(view);
            }
        }
        /// <summary>
        /// Reads only regions already in Valuelist and fetches none, so a form that was never
        /// loaded contributes nothing.
        /// </summary>
        private void GetRegionEnumByQFormDefine(QFormDefine form, ref IList<QEntityView> views)
        {
            for (int k = 0; k < form.Valuelist.Count ; k++)
            {
                QDataRegion region = form.Valuelist[k];
                this.GetRegionEnumByQDataRegion(region, ref views);
            }

        }
        /// <summary>
        /// Forms come before child groups, recursively, in the same order as CollectRegions.
        /// </summary>
        private void GetRegionEnumByQFormGroup(QFormGroup group, ref IList<QEntityView> views)
        {
            for (int k = 0; k < group.FormList.Count; k++)
            {
                QFormDefine form = group.FormList[k];
                this.GetRegionEnumByQFormDefine(form, ref views);
            }

            for (int j = 0; j < group.ChildLIst.Count; j++)
            {
                QFormGroup qgroup = group.ChildLIst[j];
                this.GetRegionEnumByQFormGroup(qgroup, ref views);
            }
        }

        /// <summary>
        /// Walks only the children of TaskFormGroup, so forms that sit directly in TaskFormGroup's
        /// own FormList are not read. The result may contain repeats.
        /// </summary>
        public IList<QEntityView> GetRegionEnumByQTaskDefine(QTaskDefine task)
        {

            IList<QEntityView> result = new List<QEntityView>();

            for (int j = 0; j < task.TaskFormGroup.ChildLIst.Count; j++)
            {
                QFormGroup group = task.TaskFormGroup.ChildLIst[j];
                this.GetRegionEnumByQFormGroup(group, ref result);
            }


            return result;
        }

        /// <summary>
        /// Gives the region-referenced enum views across all tasks, leaving out any view already
        /// found through the master entity tables, and merges the rest by ID. The entity-side
        /// lookup runs first, so its permission exception can be raised before any region is
        /// examined.
        /// </summary>
        public IList<QEntityView> GetRegionEnumByQTaskGroup(QTaskGroup taskgroup, IContext context)
        {

            IList<QEntityView> result = new List<QEntityView>();

            IList<QEntityView> efresult=this.GetEntityEnumByQTaskGroup(taskgroup, context);//获取业务表关联的枚举表

            IList<int> ids = new List<int>();
            IList<int> efids = new List<int>();

            for (int k = 0; k < efresult.Count; k++)
            {
                // efresult is already unique by ID from GetEntityEnumByQTaskGroup, so this loop
                // only gathers its IDs for the exclusion test.
                EntityViewDefine enumview = efresult[k];
                if (efids.IndexOf(enumview.ID) < 0)
                {
                    efids.Add(enumview.ID);
                }

            }



            for (int i = 0; i < taskgroup.TaskList.Count; i++)
            {

                    QTaskDefine task = taskgroup.TaskList[i];
                    IList<QEntityView> enums = this.GetRegionEnumByQTaskDefine(task);//获取任务下引用的枚举表
                    for (int j = 0; j < enums.Count; j++)
                    {
                        QEntityView enumview = enums[j];
                        int exitindex = ids.IndexOf(enumview.ID);
                        if (exitindex < 0)
                        {
                            // A view whose ID is in efids never enters ids, so all of its
                            // occurrences are skipped, including those that would otherwise be
                            // merged.
                            if (efids.IndexOf(enumview.ID) < 0)
                            {
                                result.Add(enumview);
                                ids.Add(enumview.ID);
                            }

                        }
                        else
                        {
                            QEntityView existingView = result[exitindex];
                            existingView.RefFields = existingView.RefFields.TrimEnd(new char[] { ',' }) + "," + enumview.RefFields;


                        }


                    }


                
            }

            return result;

        }

        /// <summary>
        /// GetEnumLevelsByTableId 获取枚举表代码层次信息
        /// 通过表ID获取枚举表代码层次信息
        /// </summary>
        /// <param name="tableid"></param>
        /// <returns>System.Collections.Generic.IList<int></returns>
        public IList<int> GetEnumLevelsByTableId(int tableid)
        {
            IList<int> result = new List<int>();

            var fields = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(tableid);
            foreach (var field in fields)
            {
                // Only the first field whose Calculation yields levels is used; a
                // GetUpperLevelCode field without quoted text leaves result empty, so the next
                // field is still tried.
                if (result.Count <= 0)
                {
                    if (!string.IsNullOrEmpty(field.Calculation))
                    {
                        if (field.Calculation.IndexOf("GetUpperLevelCode") > -1)
                        {
                            // Splitting on double quotes puts the first quoted text at index 1,
                            // and Length > 2 ensures a closing quote exists.
                            String[] spit = field.Calculation.Split('"');
                            if (spit.Length > 2)
                            {
                                // The comma-separated widths become running totals: quoted text
                                // "2,2,3" gives [2, 4, 7]. A segment that int.Parse cannot read
                                // throws.
                                spit = spit[1].Split(',');
                                for (int i = 0; i < spit.Length; i++)
                                {
                                    result.Add((i == 0 ? 0 : result[i - 1]) + int.Parse(spit[i]));
                                }
                            }
                        }
                    }
                }
            }


            return result;
        }

        public IList<int> GetEnumLevelsByEnityView(QEntityView view)
        {
            return GetEnumLevelsByTableId(view.TableID);
        }

        public IList<int> GetEnumLevelsByEnityViewId(int Viewid)
        {
            QEntityView view = GetEntityViewDefineById(Viewid);
            return GetEnumLevelsByEnityView(view);
        }

        /// <summary>
        /// GetEnumLevelFieldidsByTableId 获取枚举表层次码字段ID列表
        /// </summary>
        /// <param name="tableid">表id</param>
        /// <returns></returns>
        public IList<int> GetEnumLevelFieldidsByTableId(int tableid)
        {
            IList<int> result = new List<int>();

            var fields = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(tableid);
            FieldDefine codefield = null;
            foreach (var field in fields)
            {
                // The field titled 代码 is remembered; when several fields carry that title, the
                // last one wins.
                if (field.Title == "代码")
                {
                    codefield = field;
                }
                // A field counts as a level field when its Calculation contains GetLevelCode with
                // quoted text, and its own ID is added in field order.
                if (!string.IsNullOrEmpty(field.Calculation))
                {
                    if (field.Calculation.IndexOf("GetLevelCode") > -1)
                    {
                        String[] spit = field.Calculation.Split('"');
                        if (spit.Length > 2)
                        {
                            spit = spit[1].Split(',');
                            if (spit.Length > 0)
                            {
                                result.Add(field.ID);

                            }
                        }

                    }


                }
            }
            // The code field is appended after all level fields: level fields 11 and 12 with code
            // field 10 give [11, 12, 10].
            if (codefield != null) result.Add(codefield.ID);
            return result;
        }

        /// <summary>
        /// GetEnumLevelFieldidsByEnityViewId 获取枚举表代码段对应字段ID列表
        /// 
        /// </summary>
        /// <param name="viewid">视图ID</param>
        /// <returns>存在代码段计算控件的字段ID集合</returns>
        public IList<int> GetEnumLevelFieldidsByEnityViewId(int viewid)
        {
            CaltaFen.ROL.Query.QEntityView view = GetEntityViewDefineById(viewid);

            return GetEnumLevelFieldidsByTableId(view.TableID);
        }
    }
}
