using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.authority;
using com.miletra.authority.actors;
using com.miletra.authority.resources;
using com.miletra.expression.var;

namespace CaltaFen.Framework
{
    /// <summary>
    /// The working context of one user in one session: who the user is (resolved from the login
    /// name through the authority integration on first use), the shared ROLInstance, the
    /// environment and custom variables, one object of each type put by the callers, and the
    /// authority tickets of the resource categories, built on first use and kept until reset.
    /// </summary>
    public class ROLContext
    {
        /// <summary>The operator key the callers use for system look-ups of actors.</summary>
        private const int SystemOperatorKey = 1;

        private static readonly ROLInstance SharedInstance = new ROLInstance();

        /// <summary>Raised by ResetAllAuthorityTickets; a context whose tickets are older drops them.</summary>
        private static int _ticketsVersion;

        private readonly Dictionary<Type, object> _objects = new Dictionary<Type, object>();
        private readonly Dictionary<string, AuthorityTicket> _tickets = new Dictionary<string, AuthorityTicket>();
        private int _myTicketsVersion;
        private User _user;

        private ROLContext(string sessionId, string userName, bool isTemp)
        {
            SessionId = sessionId;
            UserName = userName;
            IsTemp = isTemp;
            EnvVariables = new VariableManager();
            EnvironmentVariables.InitEmptyVariables(EnvVariables);
            CustomVariables = new VariableManager();
            _myTicketsVersion = _ticketsVersion;
        }

        /// <summary>
        /// The context of the user in the session. A login context (not temporary) is kept by
        /// ROLContextISessionManager and handed out again while the session's user stays the
        /// same; a temporary user's context is always new and not kept.
        /// </summary>
        public static ROLContext NewInstance(string sessionId, string userName, bool isTemp)
        {
            if (isTemp)
            {
                return new ROLContext(sessionId, userName, true);
            }
            return ROLContextISessionManager.GetOrAdd(sessionId, userName,
                () => new ROLContext(sessionId, userName, false));
        }

        public string SessionId { get; private set; }

        public string UserName { get; private set; }

        /// <summary>True when the user is a temporary one set over the session's login.</summary>
        public bool IsTemp { get; private set; }

        public ROLInstance Instance
        {
            get { return SharedInstance; }
        }

        public VariableManager EnvVariables { get; private set; }

        public VariableManager CustomVariables { get; private set; }

        public int UserID
        {
            get { return User.Key; }
        }

        public string UserTitle
        {
            get { return User.Title; }
        }

        private User User
        {
            get
            {
                if (_user == null)
                {
                    Integration integration = Integration.Default;
                    if (integration == null || integration.ActorManager == null)
                    {
                        throw new AuthorityException("权限集成尚未初始化，无法取得用户" + UserName);
                    }
                    User user = integration.ActorManager.findUser(SystemOperatorKey, UserName);
                    if (user == null)
                    {
                        throw new AuthorityException("用户不存在：" + UserName);
                    }
                    _user = user;
                }
                return _user;
            }
        }

        /// <summary>The object of type T put in this context, or the default of T.</summary>
        public T Get<T>()
        {
            lock (_objects)
            {
                object value;
                return _objects.TryGetValue(typeof(T), out value) ? (T)value : default(T);
            }
        }

        public void Put<T>(T value)
        {
            lock (_objects)
            {
                _objects[typeof(T)] = value;
            }
        }

        /// <summary>
        /// The ticket of the resource category resKey: one set by SetAuthorityTicket, or else
        /// the ticket of the user on the category registered under that code (null when no such
        /// category is registered).
        /// </summary>
        public AuthorityTicket GetAuthorityTicket(string resKey)
        {
            lock (_tickets)
            {
                DropOutdatedTickets();
                AuthorityTicket ticket;
                if (_tickets.TryGetValue(resKey, out ticket))
                {
                    return ticket;
                }
                ResourceCategory category = Integration.Default == null ? null : Integration.Default.getResourceCategory(resKey);
                if (category == null)
                {
                    return null;
                }
                ticket = new CategoryTicket(category, UserID);
                _tickets[resKey] = ticket;
                return ticket;
            }
        }

        public void SetAuthorityTicket(string resKey, AuthorityTicket ticket)
        {
            lock (_tickets)
            {
                DropOutdatedTickets();
                _tickets[resKey] = ticket;
            }
        }

        /// <summary>Drops the ticket of resKey, so the next request builds it anew.</summary>
        public void ResetAuthorityTicket(string resKey)
        {
            lock (_tickets)
            {
                _tickets.Remove(resKey);
            }
        }

        /// <summary>Drops the tickets of every context, as after a change of grants.</summary>
        public static void ResetAllAuthorityTickets()
        {
            System.Threading.Interlocked.Increment(ref _ticketsVersion);
        }

        public bool CanAct(string resKey, object resourceKey, int operationID)
        {
            AuthorityTicket ticket = GetAuthorityTicket(resKey);
            return ticket != null && ticket.canAct(resourceKey, operationID);
        }

        /// <summary>CanAct on operation 0, the read operation of the resource categories.</summary>
        public bool CanAct(string resKey, object resourceKey)
        {
            return CanAct(resKey, resourceKey, 0);
        }

        private void DropOutdatedTickets()
        {
            int version = _ticketsVersion;
            if (_myTicketsVersion != version)
            {
                _tickets.Clear();
                _myTicketsVersion = version;
            }
        }

        /// <summary>
        /// The ticket of one actor on one resource category: an operation is allowed where the
        /// category's control data allow it. The categories keep no dates, so the dated forms
        /// answer as the undated ones.
        /// </summary>
        private class CategoryTicket : AuthorityTicket
        {
            private readonly ResourceCategory _category;
            private readonly int _actorKey;

            public CategoryTicket(ResourceCategory category, int actorKey)
            {
                _category = category;
                _actorKey = actorKey;
            }

            public bool canAct(object resourceKey, int operationID, DateTime date)
            {
                return canAct(resourceKey, operationID);
            }

            public bool canAct(object resourceKey, int operationID, DateTime fromDate, DateTime toDate)
            {
                return canAct(resourceKey, operationID);
            }

            public bool canAct(object resourceKey, int operationID)
            {
                return _category.GetControlData(_actorKey, resourceKey, operationID).isAllowAct();
            }

            public HashSet<object> getCanActResourceKeys(int operationID, DateTime date)
            {
                return getCanActResourceKeys(operationID);
            }

            public HashSet<object> getCanActResourceKeys(int operationID, DateTime fromDate, DateTime toDate)
            {
                return getCanActResourceKeys(operationID);
            }

            public HashSet<object> getCanActResourceKeys(int operationID)
            {
                HashSet<object> keys = new HashSet<object>();
                foreach (object key in GetAllResourceKeys())
                {
                    if (canAct(key, operationID))
                    {
                        keys.Add(key);
                    }
                }
                return keys;
            }

            public int GetAllResourceCount()
            {
                return GetAllResourceKeys().Count;
            }

            private IList GetAllResourceKeys()
            {
                IList rootKeys = new ArrayList();
                foreach (IResItem item in _category.getRootItems(_actorKey))
                {
                    rootKeys.Add(item.ResKey);
                }
                IList resourceKeys = new ArrayList();
                _category.getIncludingResourceKeys(rootKeys, resourceKeys);
                return resourceKeys;
            }
        }
    }
}
