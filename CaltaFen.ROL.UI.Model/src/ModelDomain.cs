/*
 * Holds the models of one page, together with their listeners, per-domain user state and the
 * scripts to run around a command. CreateModel builds a model, sets its Domain, creates its
 * provider and appends it. When a domain is reused for a new request, Rejoin marks the existing
 * models as earlier and clears listeners and scripts. Name lookups then search this request's
 * models first and earlier ones after. Loading(true)/Loading(false) bracket a page load: messages
 * sent inside the bracket are recorded and replayed to listeners registered later in the same
 * load. SendMessage dispatches by message type, in registration order.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 模型域：一个页面中一同处理的模型。模型在域中按实例名或类型相互查找、
    /// 以消息通信；BeforeScript、AfterScript 是处理前后要在页面执行的脚本。
    /// </summary>
    public class ModelDomain : CaltaFen.ROL.UI.Core.IDomain
    {
        /// <summary>
        /// Kept in join order; the integer indexer reads this order directly, while name and type
        /// lookups go through Ordered.
        /// </summary>
        private readonly List<IDomainModel> _models = new List<IDomainModel>();
        /// <summary>
        /// Message type and delegate pairs in registration order; registering the same delegate
        /// twice makes it receive each message twice.
        /// </summary>
        private readonly List<KeyValuePair<Type, Delegate>> _listeners = new List<KeyValuePair<Type, Delegate>>();
        /// <summary>
        /// Not readonly because UseState swaps in a dictionary supplied by the caller.
        /// </summary>
        private Dictionary<String, dynamic> _userState = new Dictionary<String, dynamic>();
        /// <summary>
        /// Models carried over from the previous request; Rejoin fills it and Replace shrinks it.
        /// </summary>
        private readonly HashSet<IDomainModel> _earlier = new HashSet<IDomainModel>();

        /// <summary>构造域</summary>
        /// <param name="id">域号</param>
        public ModelDomain(String id)
        {
            Id = id;
        }

        /// <summary>域号。</summary>
        public String Id { get; private set; }

        /// <summary>处理前在页面执行的脚本。</summary>
        public String BeforeScript { get; set; }

        /// <summary>处理后在页面执行的脚本。</summary>
        public String AfterScript { get; set; }

        /// <summary>打开窗口的消息给的脚本：与 AfterScript 分开保存，模型随后给 AfterScript 赋值也不会冲掉它，页面在 AfterScript 之前执行。</summary>
        public String WindowScript { get; private set; }

        /// <summary>随域保存的状态数据。</summary>
        public Dictionary<String, dynamic> UserState
        {
            get { return _userState; }
        }

        /// <summary>以 state 为随域保存的状态数据（ModelUserControl 给的，会话中按域号保存的）。</summary>
        public void UseState(Dictionary<String, dynamic> state)
        {
            if (state == null) throw new ArgumentNullException("state");
            // The dictionary is shared, not copied, so later changes are visible through the
            // caller's reference too.
            _userState = state;
        }

        /// <summary>按实例名取域中的模型，没有时为 null。</summary>
        public Common.Model this[String name]
        {
            get { return Find(name) as Common.Model; }
        }

        /// <summary>域中模型的个数。</summary>
        public int Count
        {
            get { return _models.Count; }
        }

        /// <summary>按加入的顺序取域中的第 index 个模型。</summary>
        public Common.Model this[int index]
        {
            // Gives null when the entry at index is an IDomainModel that is not a Common.Model; an
            // out-of-range index throws.
            get { return _models[index] as Common.Model; }
        }

        /// <summary>读取随域保存的状态数据，没有时为 null。</summary>
        public Object GetUserData(String key)
        {
            Object value;
            // A missing key and a stored null both give null; a null key throws.
            return _userState.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>保存随域的状态数据。</summary>
        public void SetUserData(String key, Object value)
        {
            _userState[key] = value;
        }

        /// <summary>移去随域保存的一项状态数据。</summary>
        public void Remove(String key)
        {
            _userState.Remove(key);
        }

        /// <summary>
        /// 创建模型并加入域：实例名为模型类名，以 (实例名, 生存范围) 构造函数创建（没有时用无参构造函数），
        /// 再按提供器类型上的 [ModelProvider] 创建它的数据提供器。
        /// </summary>
        /// <param name="modelType">模型类</param>
        public Common.Model CreateModel(Type modelType)
        {
            if (modelType == null) throw new ArgumentNullException("modelType");
            // The simple class name is used, without its namespace.
            return CreateModel(modelType, modelType.Name);
        }

        /// <summary>同 CreateModel(modelType)，实例名为 name（页面上显示模型的控件所给的模型名）。</summary>
        public Common.Model CreateModel(Type modelType, String name)
        {
            if (modelType == null) throw new ArgumentNullException("modelType");
            // Only an exact (String, Common.Model.ScopeCode) signature matches here.
            var ctor = modelType.GetConstructor(new[] { typeof(String), typeof(Common.Model.ScopeCode) });
            // Models written against CaltaFen.ROL.UI.Model.Model take its ScopeCode struct.
            var structCtor = ctor != null ? null : modelType.GetConstructor(new[] { typeof(String), typeof(Model.ScopeCode) });
            // Both constructor forms always receive Page; without either form, a parameterless
            // constructor of any visibility is used, and a type that is not a Common.Model makes
            // the cast throw.
            var model = ctor != null
                ? (Common.Model)ctor.Invoke(new Object[] { name, Common.Model.ScopeCode.Page })
                : structCtor != null
                    ? (Common.Model)structCtor.Invoke(new Object[] { name, Model.ScopeCode.Page })
                    : (Common.Model)Activator.CreateInstance(modelType, true);
            // A name the constructor already set is kept; only a null or empty name is replaced.
            if (String.IsNullOrEmpty(model.Name)) model.Name = name;
            // Domain is set before the model joins, so the model can register listeners and send
            // messages as soon as it is found.
            model.Domain = this;
            model.CreateProvider();
            // Names are not checked for duplicates; Find returns whichever same-named model comes
            // first in Ordered.
            Add(model);
            return model;
        }

        /// <summary>
        /// 域（保存在会话中）在新的请求中再用：上次请求的模型留在域中（提供器的值与 UserState 都在），
        /// 取这次请求的上下文；消息接收方法与脚本只属于一次请求，清空。
        /// </summary>
        internal void Rejoin(System.Web.HttpContext httpContext, CaltaFen.Nep.IContext context)
        {
            // Reset first, so only models present at the moment of rejoining count as earlier;
            // models created later in this request do not.
            _earlier.Clear();
            foreach (var model in _models)
            {
                _earlier.Add(model);
                var earlier = model as Common.Model;
                // Models that are not Common.Model stay marked as earlier but receive no context.
                if (earlier == null) continue;
                earlier.HttpContext = httpContext;
                earlier.Context = context;
            }
            // Cleared so that only registrations made in this request receive messages; Dispose on
            // an older handler then finds nothing to remove.
            _listeners.Clear();
            _loadMessages = null;
            // Resetting the counter keeps a load depth left from the previous request from keeping
            // recording on.
            _loading = 0;
            BeforeScript = null;
            AfterScript = null;
            WindowScript = null;
        }

        /// <summary>模型是否是上次请求留在域中的。</summary>
        internal bool FromEarlierRequest(IDomainModel model)
        {
            return _earlier.Contains(model);
        }

        /// <summary>移去上次请求留下的模型，让位于这次请求的同名模型（不调用 OnDestroy）。</summary>
        internal void Replace(IDomainModel model)
        {
            // The model is dropped from both lists without OnDestroy, and its listeners are
            // removed too.
            _models.Remove(model);
            _earlier.Remove(model);
            RemoveListeners(model);
        }

        /// <summary>加入模型。</summary>
        public void Add(IDomainModel model)
        {
            if (model == null) throw new ArgumentNullException("model");
            // Add does not check for duplicates; the same instance added twice appears twice.
            _models.Add(model);
        }

        /// <summary>移出模型（调用它的 OnDestroy）及其登记的消息接收方法。</summary>
        public void Remove(IDomainModel model)
        {
            // Only the first occurrence is removed, yet OnDestroy runs even when the model was not
            // in the list.
            _models.Remove(model);
            var destroyed = model as Common.Model;
            if (destroyed != null) destroyed.OnDestroy();
            RemoveListeners(model);
        }

        internal void RemoveListeners(Object model)
        {
            // Matching is by delegate target, so static-method listeners, whose target is null,
            // are never removed here.
            _listeners.RemoveAll(pair => ReferenceEquals(pair.Value.Target, model));
        }

        /// <summary>第一个类型为 T 的模型，没有时为 null。</summary>
        public T FindModel<T>()
        {
            foreach (var model in Ordered())
            {
                if (model is T) return (T)(object)model;
            }
            return default(T);
        }

        /// <summary>域中的模型：这次请求的在前，上次请求留下的在后。</summary>
        private IEnumerable<IDomainModel> Ordered()
        {
            // Two passes keep join order within each group: joined A(earlier), B(new), C(earlier)
            // yields B, A, C.
            foreach (var model in _models) if (!_earlier.Contains(model)) yield return model;
            foreach (var model in _models) if (_earlier.Contains(model)) yield return model;
        }

        /// <summary>域名，同域号。</summary>
        public String Name
        {
            get { return Id; }
        }

        /// <summary>按实例名查找模型，没有时为 null。</summary>
        public CaltaFen.ROL.UI.Core.IModel FindModel(String name)
        {
            return Find(name) as CaltaFen.ROL.UI.Core.IModel;
        }

        private IDomainModel Find(String name)
        {
            foreach (var model in Ordered())
            {
                // Comparison is ordinal and case-sensitive.
                if (model.Name == name) return model;
            }
            return null;
        }

        CaltaFen.ROL.UI.Core.IModel CaltaFen.ROL.UI.Core.IDomain.FindModel<T>()
        {
            // Null when the first T found is not also a Core.IModel.
            return FindModel<T>() as CaltaFen.ROL.UI.Core.IModel;
        }

        CaltaFen.ROL.UI.Core.IProvider CaltaFen.ROL.UI.Core.IDomain.FindProvider(String name)
        {
            return GetProvider<CaltaFen.ROL.UI.Core.IProvider>(name);
        }

        /// <summary>按实例名取模型；没有此模型或它不是 T 时为 null。</summary>
        public T GetModel<T>(String name) where T : class
        {
            return Find(name) as T;
        }

        /// <summary>按实例名取模型的数据提供器；没有此模型或提供器不是 T 时为 null。</summary>
        public T GetProvider<T>(String name) where T : class
        {
            var model = Find(name);
            return model == null ? null : model.ProviderObject as T;
        }

        /// <summary>
        /// 登记消息接收方法；返回的登记 Dispose 后不再接收。页面的模型加载时（Loading）登记的方法也收到
        /// 此前在这次加载中已发出的这类消息（069 FormTreeWithSearch 的表单在数据集登记之前发出任务，
        /// FloatRegionSchemeSetting 的表单在表格登记之前发出方案）。
        /// </summary>
        public IMessageHandler<TMessage> Register<TMessage>(MessageListener<TMessage> listener)
        {
            if (listener == null) throw new ArgumentNullException("listener");
            // Added before the replay, so messages the listener itself sends during replay reach
            // it through normal dispatch; the snapshot below keeps them from being replayed again.
            _listeners.Add(new KeyValuePair<Type, Delegate>(typeof(TMessage), listener));
            if (_loadMessages != null)
            {
                foreach (var sent in _loadMessages.ToArray())
                {
                    // The replay follows the inherit flag used at send time: a Derived message
                    // sent with inherit true reaches Register<Base>, but sent with inherit false
                    // reaches only Register<Derived>.
                    if (sent.Item3 ? sent.Item2 is TMessage : sent.Item2.GetType() == typeof(TMessage)) listener(sent.Item1, (TMessage)sent.Item2);
                }
            }
            // The handler holds the same delegate instance; Dispose removes every pair that
            // references it.
            return new MessageHandler<TMessage>(this, listener);
        }

        /// <summary>页面的模型加载时发出的消息（发送方、消息，是否也给基类与接口的接收方法）；不在加载时为 null。</summary>
        private List<Tuple<Object, Object, bool>> _loadMessages;
        /// <summary>
        /// Nesting depth of Loading calls; only the outermost begin and end switch recording on and
        /// off.
        /// </summary>
        private int _loading;

        /// <summary>页面（含其中的模型控件）开始（true）、结束（false）加载它的模型。</summary>
        internal void Loading(bool begin)
        {
            // Page begin (0→1) creates the list, a control's begin (1→2) and end (2→1) keep it,
            // and the page's end (1→0) drops it.
            if (begin && _loading++ == 0) _loadMessages = new List<Tuple<Object, Object, bool>>();
            if (!begin && --_loading == 0) _loadMessages = null;
        }

        /// <summary>
        /// 发送消息：按登记顺序调用所有接收此消息类型（或其基类、接口）的方法；打开窗口的消息还在
        /// WindowScript 中加上在页面打开该窗口的脚本。
        /// </summary>
        public void SendMessage(Object message)
        {
            // Listeners receive null as the sender.
            SendMessage(null, message);
        }

        /// <summary>
        /// 以 sender（发送消息的模型）的名义发送消息，接收方法的第一个参数就是它。
        /// </summary>
        public void SendMessage(Object sender, Object message)
        {
            SendMessage(sender, message, true);
        }

        /// <summary>
        /// 以 sender 的名义发送消息；inherit 为 true 时接收此消息类型的基类、接口的方法也收到它，
        /// 为 false 时只有接收此消息类型本身的方法收到它。
        /// </summary>
        public void SendMessage(Object sender, Object message, bool inherit)
        {
            if (message == null) throw new ArgumentNullException("message");
            // Recorded before dispatch, including messages that no listener receives yet, so late
            // registrants during the load still get them.
            if (_loadMessages != null) _loadMessages.Add(Tuple.Create(sender, message, inherit));
            // Iterating a snapshot lets listeners register or dispose during dispatch; such
            // changes apply from the next message.
            foreach (var pair in _listeners.ToArray())
            {
                // IsInstanceOfType also matches listeners registered for a base class or interface
                // of the message.
                if (inherit ? pair.Key.IsInstanceOfType(message) : pair.Key == message.GetType())
                {
                    // DynamicInvoke wraps a listener's exception in TargetInvocationException, and
                    // that stops later listeners and the window script below.
                    pair.Value.DynamicInvoke(sender, message);
                }
            }
            var windowOpen = message as CaltaFen.ROL.UI.Controls.MSGWindowOpen;
            if (windowOpen != null && windowOpen.Window != null)
            {
                // Appended after all listeners run; each window-open message adds its own script,
                // and one with a null Window adds nothing.
                WindowScript += windowOpen.ToScript();
            }
        }

        /// <summary>按消息类型发送：域中的消息以类型区分，messageName 不另作区分。</summary>
        void CaltaFen.ROL.UI.Core.IDomain.SendMessage(String sender, String messageName, Object message)
        {
            // The string sender reaches listeners as the sender object; messageName plays no part
            // in dispatch.
            SendMessage(sender, message);
        }

        private class MessageHandler<TMessage> : IMessageHandler<TMessage>
        {
            private readonly ModelDomain _domain;

            public MessageHandler(ModelDomain domain, MessageListener<TMessage> listener)
            {
                _domain = domain;
                Listener = listener;
            }

            public MessageListener<TMessage> Listener { get; private set; }

            public void Dispose()
            {
                // Matching is by reference equality on the delegate instance, so a duplicate
                // registration of that instance is removed as well.
                _domain._listeners.RemoveAll(pair => ReferenceEquals(pair.Value, Listener));
            }
        }
    }
}
