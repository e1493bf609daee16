using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.Window.Core;

namespace CaltaFen.ROL.Client.Cache.UI
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    partial class EntityCacheCtrl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            PropertyBinding bindingTaskId    = new PropertyBinding();
            PropertyBinding bindingDataAreaCode = new PropertyBinding();
            PropertyBinding bindingEntityViewId = new PropertyBinding();
            PropertyBinding bindingPeriodStr    = new PropertyBinding();
            PropertyBinding bindingQueryVerDate = new PropertyBinding();
            PropertyBinding bindingFilter = new PropertyBinding();
            PropertyBinding bindingEntityKeys = new PropertyBinding();
            PropertyBinding bindingEntityPath = new PropertyBinding();
            PropertyBinding bindingResultEntityItems = new PropertyBinding();
            PropertyBinding bindingResultEntityStates = new PropertyBinding();
            PropertyBinding bindingResultEntityItemsEx = new PropertyBinding();
            PropertyBinding bindingExpandKey = new PropertyBinding();
            PropertyBinding bindingExpandNodesPath = new PropertyBinding();
            PropertyBinding bindingStateItems = new PropertyBinding();
            ModelDefine modelNameEntityCacheModelDefine = new ModelDefine();
            this.providerSource1 = new ProviderSource(this.components);
            this.SuspendLayout();


            bindingTaskId.Control = ((System.ComponentModel.IComponent)(this));
            bindingTaskId.Member = "TaskId";
            bindingTaskId.Name = "TaskId";
            bindingDataAreaCode.Control = ((System.ComponentModel.IComponent)(this));
            bindingDataAreaCode.Member = "DataAreaCode";
            bindingDataAreaCode.Name = "DataAreaCode";
            bindingEntityViewId.Control = ((System.ComponentModel.IComponent)(this));
            bindingEntityViewId.Member = "EntityViewId";
            bindingEntityViewId.Name = "EntityViewId";
            bindingPeriodStr.Control = ((System.ComponentModel.IComponent)(this));
            bindingPeriodStr.Member = "PeriodStr";
            bindingPeriodStr.Name = "PeriodStr";
            bindingQueryVerDate.Control = ((System.ComponentModel.IComponent)(this));
            bindingQueryVerDate.Member = "QueryVerDateTime";
            bindingQueryVerDate.Name = "QueryVerDate";
            bindingFilter.Control = ((System.ComponentModel.IComponent)(this));
            bindingFilter.Member = "Filter";
            bindingFilter.Name = "Filter";
			bindingEntityKeys.Control = ((System.ComponentModel.IComponent)(this));
            bindingEntityKeys.Member = "EntityKeys";
            bindingEntityKeys.Name = "EntityKeys";
            bindingEntityPath.Control = ((System.ComponentModel.IComponent)(this));
            bindingEntityPath.Member = "EntityPath";
            bindingEntityPath.Name = "EntityPath";
            bindingResultEntityItems.Control = ((System.ComponentModel.IComponent)(this));
            bindingResultEntityItems.Member = "ResultEntityItems";
            bindingResultEntityItems.Name = "ResultEntityItems";
            bindingResultEntityStates.Control = ((System.ComponentModel.IComponent)(this));
            bindingResultEntityStates.Member = "ResultEntityStates";
            bindingResultEntityStates.Name = "ResultEntityStates";
            bindingResultEntityItemsEx.Control = ((System.ComponentModel.IComponent)(this));
            bindingResultEntityItemsEx.Member = "ResultEntityItemsEx";
            bindingResultEntityItemsEx.Name = "ResultEntityItemsEx";
            bindingExpandKey.Control = ((System.ComponentModel.IComponent)(this));
            bindingExpandKey.Member = "ExpandKey";
            bindingExpandKey.Name = "ExpandKey";
            bindingExpandNodesPath.Control = ((System.ComponentModel.IComponent)(this));
            bindingExpandNodesPath.Member = "ExpandNodesPath";
            bindingExpandNodesPath.Name = "ExpandNodesPath";
            bindingStateItems.Control = ((System.ComponentModel.IComponent)(this));
            bindingStateItems.Member = "StateItems";
            bindingStateItems.Name = "StateItems";

            this.providerSource1.Bindings.Add(bindingTaskId);
            this.providerSource1.Bindings.Add(bindingDataAreaCode);
            this.providerSource1.Bindings.Add(bindingEntityViewId);
            this.providerSource1.Bindings.Add(bindingPeriodStr);
            this.providerSource1.Bindings.Add(bindingQueryVerDate);
            this.providerSource1.Bindings.Add(bindingFilter);
            this.providerSource1.Bindings.Add(bindingEntityKeys);
            this.providerSource1.Bindings.Add(bindingEntityPath);
            this.providerSource1.Bindings.Add(bindingResultEntityItems);
            this.providerSource1.Bindings.Add(bindingResultEntityStates);
            this.providerSource1.Bindings.Add(bindingResultEntityItemsEx);
            this.providerSource1.Bindings.Add(bindingExpandKey);
            this.providerSource1.Bindings.Add(bindingExpandNodesPath);
            this.providerSource1.Bindings.Add(bindingStateItems);

            this.providerSource1.CanSetNull = false;

            // 
            // EntityCacheCtrl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            modelNameEntityCacheModelDefine.IsPostBack = false;
            modelNameEntityCacheModelDefine.ModelType = "ModelTEntityCache";
            modelNameEntityCacheModelDefine.Name = "ModelNEntityCache";
            modelNameEntityCacheModelDefine.Provider = this.providerSource1;
            modelNameEntityCacheModelDefine.ProviderType = "CaltaFen.ROL.CS.Cache.EntityCache";
            modelNameEntityCacheModelDefine.References = null;
            modelNameEntityCacheModelDefine.State = ModelStateCode.Idle;
            base.Models.Add(modelNameEntityCacheModelDefine);

            this.Name = "EntityCacheCtrl";
            this.ResumeLayout(false);
        }

        #endregion

        private ProviderSource providerSource1;
    }
}
