/*
 * Message objects for the entity tree UI. Two carry a single value: an input mode or a toolbar
 * command name. MSGRefreshToolbar wraps an EntityManage and its provider. At construction it
 * captures the current entity's index and count and whether the entity's table has a version
 * table. Mode, input mode and support flags are read live from the provider on each access. The
 * table id is parsed from the selected entity item's key and cached once it is non-negative.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class MSGInputModeChanged
    {
        public int InputMode { get; set; }
        public MSGInputModeChanged(int inputMode)
        {
            this.InputMode = inputMode;
        }
    }

    public class MSGToolbarItemClicked
    {
        public string CommandName { get; set; }
        public MSGToolbarItemClicked(string commandName)
        {
            this.CommandName = commandName;
        }
    }

    public class MSGRefreshToolbar
    {
        /// <summary>
        /// Stays -1 until TableId parses a value. A -1 result is recomputed on each read.
        /// </summary>
        private int _TableId = -1;
        /// <summary>
        /// Keeps -1, like _Count keeps 0, when the provider has no current entity at construction.
        /// </summary>
        private int _Index = -1;
        private bool _ReferVersionTable;
        private EntityManage _manageModel;
        private IEntityManageProvider _ManageProvider;
        private IContext _context;
        private int _Count;

        /// <summary>
        /// Read from the provider on every access, unlike Index and Count, which are fixed at
        /// construction.
        /// </summary>
        public int InputMode
        {
            get { return this._ManageProvider.InputMode; }
        }

        public int Mode
        {
            get { return this._ManageProvider.Mode; }
        }

        public bool SupportInputOrder
        {
            get { return this._ManageProvider.SupportInputOrder; }
        }

        public bool SupportDatedVersion
        {
            get { return this._ManageProvider.SupportDatedVersion; }
        }

        public int Index
        {
            get { return this._Index; }
        }

        public int Count
        {
            get { return this._Count; }
        }

        public int TableId
        {
            get
            {
                // Parsed only while no id is cached and an entity item exists. With no item the
                // getter returns -1.
                if (_TableId < 0 && this._ManageProvider.EntityItem != null)
                {
                    // For a key not starting with "3", everything after the first two characters
                    // is parsed. For example, "1_25" gives 25.
                    if (_ManageProvider.EntityItem.Key.Substring(0, 1) != "3")
                    {
                        _TableId = int.Parse(_ManageProvider.EntityItem.Key.Substring(2));
                    }
                    else
                    {
                        // For a key starting with "3", the first four characters are dropped and
                        // the rest is split on '_'. For example, "3_0_12_5" leaves "12_5" and
                        // gives 12. Fewer than two parts leaves -1.
                        string[] parameters = this._ManageProvider.EntityItem.Key.Substring(4).Split('_');
                        if (parameters == null || parameters.Length < 2)
                            _TableId = -1;
                        else
                        {
                            _TableId = int.Parse(parameters[0]);
                        }
                    }
                }
                return _TableId;
            }
        }

        public bool ReferVersionTable
        {
            get { return this._ReferVersionTable; }
        }

        public string ModeString
        {
            get
            {
                // Maps 0, 1 and 2 to "无", "编辑" and "新建". Any other mode also gives "无".
                switch (this._ManageProvider.Mode)
                {
                    case 0:
                        return "无";
                    case 1:
                        return "编辑";
                    case 2:
                        return "新建";
                    default:
                        return "无";
                }
            }
        }

        public string EntityTitle
        {
            get
            {
                if (this._ManageProvider.EntityItem == null)
                    return "无";
                return this._ManageProvider.EntityItem.Title;
            }
        }

        public bool IsDWTableUsedByManage
        {
            get
            {
                // Uses the manage model's TableId, not the parsed TableId, and compares the table
                // name case-insensitively with "DW". This version requires a current entity;
                // IsDWTable below requires an entity item instead.
                if (this._ManageProvider.CurrentEntity != null && EntityUtil.GetTableDefine(this._manageModel.TableId).TableName.ToUpper() == "DW")
                    return true;
                return false;
            }
        }

        public bool IsDWTable
        {
            get
            {
                if (this._ManageProvider.EntityItem != null && EntityUtil.GetTableDefine(this._manageModel.TableId).TableName.ToUpper() == "DW")
                    return true;
                return false;
            }
        }

        public MSGRefreshToolbar(IContext context, EntityManage manageModel)
        {
            this._context = context;
            this._manageModel = manageModel;
            this._ManageProvider = manageModel.Provider;

            // Index and Count are a snapshot of the current entity taken here.
            if (this._ManageProvider.CurrentEntity != null)
            {
                EntityData data = this._ManageProvider.CurrentEntity;
                this._Index = data.Index;
                this._Count = data.Count;
            }
            // Reading TableId here forces the key parsing at construction. A positive version
            // table id sets ReferVersionTable.
            VersionEntityWrapper vew = new VersionEntityWrapper(this._context, this.TableId, TableDefine.DateVersionForAll);
            int versionTableId = vew.FindVersionTableId();
            if (versionTableId > 0)
            {
                this._ReferVersionTable = true;
            }
        }
    }
}
