using System;
using System.Security.Principal;

namespace Portal.API
{
    /// <summary>
    /// The principal provides identification information about a user and her/his roles.
    /// The principal is inherited from System.Security.Principal.IPrincipal.
    /// Use the principal to identify a user and to determine whether the user belongs to a certain role.
    /// <example>
    /// This example shows how to authorize a method based on the user role:
    /// <code>
    /// public void Test (Principal p)
    /// {
    ///    if (p.IsInRole("Admin"))
    ///    {
    ///       // the user belongs to the admin role
    ///    }
    ///    if (p.IsInRole("OrderUser"))
    ///    {
    ///       // the user belongs to the ordeting-manager role
    ///    }
    /// }
    /// </code>
    /// </example>
    /// </summary>
    public class Principal : IPrincipal
    {
        /// <summary>
        /// Constructor of the class Principal
        /// </summary>
        /// <param name="identity">Identity of this Principal</param>
        /// <param name="roles">Roles the Principal is in</param>
        public Principal(IIdentity identity, String[] roles)
        {
            m_identity = identity;
            // This array is replaced at once by the Roles setter. A null roles argument throws at
            // roles.Length.
            m_roles = new String[roles.Length];

            // The setter copies and sorts the roles, which IsInRole relies on.
            Roles = roles;
        }

        /// <summary>
        /// This method returns true if the user is in the specified role.
        /// </summary>
        /// <param name="role">Name of the role</param>
        /// <returns>True if the user is in the role. False if
        /// the user isn't in the role.</returns>
        public bool IsInRole(String role)
        {
            // the roles are sorted in the constructor, so we can use
            // a binary search to find them in the array.
            if (Array.BinarySearch(m_roles, role) < 0)
                return false;

            // BinarySearch returns a negative value when the role is absent. It is only correct on
            // the sorted array kept by Roles.
            return true;
        }

        /// <summary>
        /// Identity of the Principal
        /// </summary>
        public IIdentity Identity
        {
            get
            {
                return m_identity;
            }
        }

        /// <summary>
        /// Unique Id of the user (Guid).
        /// NOTE: This property can also be misused to store just any other
        /// ID not in Guid format.
        /// </summary>
        public Guid Id
        {
            get
            {
                // Stays Guid.Empty until something sets it.
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }

        /// <summary>
        /// The login/user name of the user.
        /// </summary>
        public String Login
        {
            get
            {
                // Read from the identity on every call, so it throws if identity was null.
                return m_identity.Name;
            }
        }

        /// <summary>
        /// The first name of the user.
        /// </summary>
        public String FirstName
        {
            get
            {
                return m_firstName;
            }
            set
            {
                m_firstName = value;
            }

        }

        /// <summary>
        /// The sur/last name of the user.
        /// </summary>
        public String SurName
        {
            get
            {
                return m_surName;
            }
            set
            {
                m_surName = value;
            }

        }

        /// <summary>
        /// The concatenation of the first and sur name of the user.
        /// </summary>
        public String FullName
        {
            get
            {
                // Empty names still leave the separating space. For example, FirstName "Ann" with
                // an empty SurName gives "Ann ".
                return FirstName + " " + SurName;
            }
        }

        /// <summary>
        /// The email address of the user.
        /// </summary>
        public String EMail
        {
            get
            {
                return m_email;
            }
            set
            {
                m_email = value;
            }
        }

        /// <summary>
        /// List of roles the user is in.
        /// </summary>
        public String[] Roles
        {
            get
            {
                // This returns the internal sorted array. Writing into it can break the order
                // IsInRole needs.
                return m_roles;
            }
            set
            {
                // Copying keeps the caller's array unsorted and unaffected by later changes here.
                // Sort and BinarySearch both use the default comparer, so they agree on order.
                m_roles = new String[value.Length];
                value.CopyTo(m_roles, 0);

                // sort so that we can do a binary search in IsInRole
                Array.Sort(m_roles);
            }
        }

        /// <summary>
        /// ID of the user
        /// </summary>
        private Guid m_id = Guid.Empty;

        /// <summary>
        /// Identity of the Principal
        /// </summary>
        private IIdentity m_identity;

        /// <summary>
        /// The first name of the user
        /// </summary>
        private String m_firstName = "";

        /// <summary>
        /// The last name of the user
        /// </summary>
        private String m_surName = "";

        /// <summary>
        /// The email address of the user
        /// </summary>
        private String m_email = "";

        /// <summary>
        /// List of roles the user is in
        /// </summary>
        private String[] m_roles;

    }
}
