namespace AxJQGridViewControl
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Reflection.Emit;
    using System.Windows.Forms;
    using JQGridViewControl;

    /// <summary>
    /// Hosting where AxHost hosts no ActiveX control at all: Mono's AxHost creates no handle off
    /// Windows (CreateHandle throws NotSupportedException), never creates or attaches the control,
    /// and answers OnHandleCreated, SetVisibleCore and OnLostFocus with a throw and WndProc with
    /// DefWndProc alone. There the wrapper is a plain control: it takes the grid's stand-in, which
    /// CreateInstanceCore creates, as its ocx as AttachInterfaces would, joins its events to the sink
    /// and shows it inside itself; as on Windows, that happens when the handle is created, or at
    /// EndInit once the wrapper has a parent.
    /// </summary>
    public partial class AxJQGridView : ISupportInitialize
    {
        private static readonly bool hostsNoActiveX = Type.GetType("Mono.Runtime") != null;

        public new void EndInit()
        {
            base.EndInit();
            if (hostsNoActiveX && this.Parent != null)
            {
                this.HostStandIn();
            }
        }

        private void HostStandIn()
        {
            if (this.ocx != null)
            {
                return;
            }
            ClsidAttribute clsid = (ClsidAttribute)Attribute.GetCustomAttribute(typeof(AxJQGridView), typeof(ClsidAttribute));
            this.ocx = (IJQGridView)this.CreateInstanceCore(new Guid(clsid.Value));
            Control standIn = (Control)this.ocx;
            // The wrapper's Font reads the control's font through AxHost members that Mono lacks.
            standIn.Font = base.Font;
            standIn.Dock = DockStyle.Fill;
            this.Controls.Add(standIn);
            // not CreateSink: Mono's ConnectionPointCookie throws from its finalizer as well as its
            // constructor, which ends the process
            this.eventMulticaster = new AxJQGridViewEventMulticaster(this);
            this.JoinStandInEvents();
        }

        /// <summary>
        /// The stand-in of stubs/JQGridViewControl has no connection point: its events, named as
        /// the methods of IJQGridViewEvents, are joined to the sink's methods.
        /// </summary>
        private void JoinStandInEvents()
        {
            if (this.ocx != null && this.eventMulticaster != null)
            {
                foreach (MethodInfo method in typeof(IJQGridViewEvents).GetMethods())
                {
                    EventInfo e = this.ocx.GetType().GetEvent(method.Name);
                    if (e != null)
                        e.AddEventHandler(this.ocx, Delegate.CreateDelegate(e.EventHandlerType, this.eventMulticaster, method.Name));
                }
            }
        }

        protected override void CreateHandle()
        {
            if (!hostsNoActiveX)
            {
                base.CreateHandle();
                return;
            }
            this.HostStandIn();
            ControlOwn.CreateHandle(this);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            if (hostsNoActiveX)
                ControlOwn.OnHandleCreated(this, e);
            else
                base.OnHandleCreated(e);
        }

        protected override void SetVisibleCore(bool value)
        {
            if (hostsNoActiveX)
                ControlOwn.SetVisibleCore(this, value);
            else
                base.SetVisibleCore(value);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (hostsNoActiveX)
                ControlOwn.OnLostFocus(this, e);
            else
                base.OnLostFocus(e);
        }

        /// <summary>The focus goes on to the stand-in, as an ActiveX control takes it from its host.</summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (hostsNoActiveX && this.ocx != null)
                ((Control)this.ocx).Focus();
        }

        protected override void WndProc(ref Message m)
        {
            if (hostsNoActiveX)
                ControlOwn.WndProc(this, ref m);
            else
                base.WndProc(ref m);
        }

        private delegate void MessageCall(Control control, ref Message m);

        /// <summary>Control's own members, called past AxHost's (as base.base would).</summary>
        private static class ControlOwn
        {
            // explicit, so that the members are made on first use (under Mono) only
            static ControlOwn()
            {
            }

            internal static readonly Action<Control> CreateHandle = Make<Action<Control>>("CreateHandle");
            internal static readonly Action<Control, EventArgs> OnHandleCreated = Make<Action<Control, EventArgs>>("OnHandleCreated");
            internal static readonly Action<Control, bool> SetVisibleCore = Make<Action<Control, bool>>("SetVisibleCore");
            internal static readonly Action<Control, EventArgs> OnLostFocus = Make<Action<Control, EventArgs>>("OnLostFocus");
            internal static readonly MessageCall WndProc = Make<MessageCall>("WndProc");

            private static T Make<T>(string name) where T : class
            {
                MethodInfo method = typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);
                ParameterInfo[] parameters = method.GetParameters();
                Type[] types = new Type[parameters.Length + 1];
                types[0] = typeof(Control);
                for (int i = 0; i < parameters.Length; i++)
                    types[i + 1] = parameters[i].ParameterType;
                DynamicMethod call = new DynamicMethod(name, method.ReturnType, types, typeof(AxJQGridView), true);
                ILGenerator il = call.GetILGenerator();
                for (short i = 0; i < types.Length; i++)
                    il.Emit(OpCodes.Ldarg, i);
                // call, not callvirt: Control's implementation, not the override
                il.Emit(OpCodes.Call, method);
                il.Emit(OpCodes.Ret);
                return (T)(object)call.CreateDelegate(typeof(T));
            }
        }
    }
}
