/*
 * A WinForms user control that owns two named context menu strips and hands each menu operation to
 * one ContextMenuManager built over them. The constructor lays out the control, then creates the
 * strips keyed "MenuEntitySelector" and "MenuFormEditor" in a dictionary that the manager shares
 * by reference. Callers add item definitions and then call UpdataMenuStrip to build the actual
 * menu items. Handlers set before that build are dropped, because only built items receive them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.CS.DataInput;
using CaltaFen.ROL.UI.DataInput.New.ContextMenuBase;

namespace CaltaFen.ROL.CS.DataInput
{
    public class CsMenuStripBase : UIControl, ICsMenuScriptBase, CaltaFen.ROL.UI.Plugin.IPluginModel, IMenuOperStatus, IMenuOper
    {
        private MenuScriptBase.ContextMenuManager _contextMenuManager;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 菜单集合
        /// </summary>
        /// <remarks>key:菜单名称 1.MenuEntitySelector 上下文菜单 2.MenuFormEditor 头菜单</remarks>
        Dictionary<string, ContextMenuStrip> _menuStripDic = new Dictionary<string, ContextMenuStrip>(3);
        public CsMenuStripBase()
        {
            InitializeComponent();
            // InitMenuStrip must run here: the delegating methods below all dereference
            // _contextMenuManager, which stays null until it is created.
            InitMenuStrip();
        }
        /// <summary>
        /// Calling this again overwrites both dictionary entries with fresh empty strips and
        /// replaces the manager, so every definition added and item built before is lost.
        /// </summary>
        public void InitMenuStrip()
        {
            ContextMenuStrip entitySelectorStrip = new ContextMenuStrip();
            entitySelectorStrip.Name = "MenuEntitySelector";
            _menuStripDic[entitySelectorStrip.Name] = entitySelectorStrip;

            ContextMenuStrip formEditorStrip = new ContextMenuStrip();
            formEditorStrip.Name = "MenuFormEditor";
            _menuStripDic[formEditorStrip.Name] = formEditorStrip;

            // The manager receives this same dictionary, so only items whose TargetMenuStrip
            // equals one of the two keys are ever built into a strip.
            _contextMenuManager = new MenuScriptBase.ContextMenuManager(_menuStripDic);
        }

        /// <summary>
        /// 设置对应菜单按钮的执行事件
        /// </summary>
        /// <param name="id">菜单名Id</param>
        /// <param name="handler">回调</param>
        public void SetMenuItemHandler(string id, EventHandler handler)
        {
            // Takes effect only for ids already built by UpdataMenuStrip; for any other id the
            // call is silently ignored.
            _contextMenuManager.SetMenuItemHandler(id, handler);
        }

        /// <summary>
        /// 查找设置关联菜单
        /// </summary>
        /// <param name="name">菜单名Id</param>
        /// <returns>菜单选择对象</returns>
        public ContextMenuStrip SetContextMenuRelation(string name)
        {
            // Despite the name this only reads: it returns the strip registered under name, or
            // null for an unknown name instead of throwing.
            return _menuStripDic.ContainsKey(name) ? _menuStripDic[name] : null;
        }

        /// <summary>
        /// 添加菜单项
        /// </summary>
        /// <param name="item">菜单项</param>
        public void AddMenuItem(ContextMenuItem item)
        {
            _contextMenuManager.AddMenuItem(item);
        }

        /// <summary>
        /// 设置菜单是否可视
        /// </summary>
        /// <param name="id">菜单名称</param>
        /// <param name="canVisible">可视标识</param>
        public void SetMenuItemVisible(string id, bool canVisible)
        {
            _contextMenuManager.SetMenuItemVisible(id, canVisible);
        }

        /// <summary>
        /// 设置菜单是否可操作
        /// </summary>
        /// <param name="id">菜单名称</param>
        /// <param name="enabled">操作标识</param>
        public void SetMenuItemEnable(string id, bool enabled)
        {
            _contextMenuManager.SetMenuItemEnable(id, enabled);
        }

        /// <summary>
        /// 更新菜单
        /// </summary>
        public void UpdataMenuStrip()
        {
            _contextMenuManager.UpdataMenuStrip();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CsMenuStripBase";
            this.Size = new System.Drawing.Size(172, 50);
            this.ResumeLayout(false);
        }
    }

}
