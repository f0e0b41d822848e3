// Stand-in for SharePoint's users, groups and permissions (Microsoft.SharePoint), in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint
{
    public enum SPRoleType { None, Guest, Reader, Contributor, WebDesigner, Administrator, Editor }

    public abstract class SPPrincipal
    {
        public string Name { get; internal set; }
        public abstract string LoginName { get; }
    }

    public class SPUser : SPPrincipal
    {
        readonly string login;

        internal SPUser(SPWeb web, string login)
        {
            this.login = login;
            Name = login;
        }

        public override string LoginName { get { return login; } }
        public string Email { get; set; }
        public bool IsSiteAdmin { get; set; }

        /// <summary>
        /// Does nothing in this stub, because Email and IsSiteAdmin change at once, whereas
        /// SharePoint saves user changes only on Update.
        /// </summary>
        public void Update()
        {
        }
    }

    public class SPGroup : SPPrincipal
    {
        readonly SPWeb web;

        internal SPGroup(SPWeb web, string name)
        {
            this.web = web;
            Name = name;
            Users = new SPUserCollection(web, this);
        }

        public override string LoginName { get { return Name; } }
        public SPUserCollection Users { get; private set; }

        public bool ContainsCurrentUser
        {
            get { return Users.FindUser(web.CurrentUser.LoginName) != null; }
        }
    }

    /// <summary>The users of a site collection, or of one of its groups.</summary>
    public class SPUserCollection : IEnumerable<SPUser>
    {
        readonly SPWeb web;
        readonly SPGroup group;
        readonly List<SPUser> users = new List<SPUser>();

        internal SPUserCollection(SPWeb web, SPGroup group)
        {
            this.web = web;
            this.group = group;
        }

        internal SPUser FindUser(string loginName)
        {
            return users.FirstOrDefault(u => string.Equals(u.LoginName, loginName, StringComparison.OrdinalIgnoreCase));
        }

        public SPUser this[string loginName]
        {
            get
            {
                SPUser user = FindUser(loginName);
                if (user == null)
                    throw new SPException(string.Format("User cannot be found: {0}", loginName));
                return user;
            }
        }

        public int Count { get { return users.Count; } }

        public void Add(string loginName, string email, string name, string notes)
        {
            if (string.IsNullOrEmpty(loginName))
                throw new ArgumentNullException("loginName");

            SPUser user;
            if (group == null)
            {
                // This stub drops the notes, while SharePoint stores them with the user.
                user = FindUser(loginName) ?? new SPUser(web, loginName) { Email = email, Name = name ?? loginName };
            }
            else
            {
                web.SiteUsers.Add(loginName, email, name, notes);
                user = web.SiteUsers[loginName];
            }
            if (!users.Contains(user))
                users.Add(user);
        }

        public void Remove(string loginName)
        {
            SPUser user = this[loginName];
            users.Remove(user);
            if (group == null)
                foreach (SPGroup g in web.SiteGroups)
                    g.Users.users.Remove(user);
        }

        public IEnumerator<SPUser> GetEnumerator() { return users.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPGroupCollection : IEnumerable<SPGroup>
    {
        readonly SPWeb web;
        readonly List<SPGroup> groups = new List<SPGroup>();

        internal SPGroupCollection(SPWeb web)
        {
            this.web = web;
        }

        public SPGroup this[string name]
        {
            get
            {
                SPGroup group = groups.FirstOrDefault(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
                if (group == null)
                    throw new SPException(string.Format("Group cannot be found: {0}", name));
                return group;
            }
        }

        public void Add(string name, SPPrincipal owner, SPUser defaultUser, string description)
        {
            if (groups.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new SPException(string.Format("The specified name is already in use: {0}", name));
            // This stub drops the owner, default user and description. SharePoint records the
            // owner and makes the default user the group's first member.
            groups.Add(new SPGroup(web, name));
        }

        public IEnumerator<SPGroup> GetEnumerator() { return groups.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPRoleDefinition
    {
        public string Name { get; internal set; }
        public SPRoleType Type { get; internal set; }
    }

    public class SPRoleDefinitionCollection : IEnumerable<SPRoleDefinition>
    {
        readonly List<SPRoleDefinition> definitions = new List<SPRoleDefinition>
        {
            new SPRoleDefinition { Name = "Full Control", Type = SPRoleType.Administrator },
            new SPRoleDefinition { Name = "Design", Type = SPRoleType.WebDesigner },
            new SPRoleDefinition { Name = "Contribute", Type = SPRoleType.Contributor },
            new SPRoleDefinition { Name = "Read", Type = SPRoleType.Reader },
            new SPRoleDefinition { Name = "Limited Access", Type = SPRoleType.Guest }
        };

        public SPRoleDefinition GetByType(SPRoleType roleType)
        {
            // Only the five definitions above exist here, so asking for Editor throws, while
            // SharePoint also defines Edit, of type Editor.
            SPRoleDefinition definition = definitions.FirstOrDefault(d => d.Type == roleType);
            if (definition == null)
                throw new SPException(string.Format("No role definition of the type {0}", roleType));
            return definition;
        }

        public IEnumerator<SPRoleDefinition> GetEnumerator() { return definitions.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPRoleDefinitionBindingCollection : List<SPRoleDefinition>
    {
    }

    public class SPRoleAssignment
    {
        public SPRoleAssignment(SPPrincipal principal)
        {
            Member = principal;
            RoleDefinitionBindings = new SPRoleDefinitionBindingCollection();
        }

        public SPPrincipal Member { get; private set; }
        public SPRoleDefinitionBindingCollection RoleDefinitionBindings { get; private set; }
    }

    public class SPRoleAssignmentCollection : IEnumerable<SPRoleAssignment>
    {
        readonly List<SPRoleAssignment> assignments = new List<SPRoleAssignment>();

        public int Count { get { return assignments.Count; } }

        /// <summary>Grants the assignment's roles to its principal, beside the roles the principal already has.</summary>
        public void Add(SPRoleAssignment roleAssignment)
        {
            SPRoleAssignment existing = assignments.FirstOrDefault(a => a.Member.LoginName == roleAssignment.Member.LoginName);
            if (existing == null)
                assignments.Add(existing = new SPRoleAssignment(roleAssignment.Member));
            existing.RoleDefinitionBindings.AddRange(roleAssignment.RoleDefinitionBindings.Except(existing.RoleDefinitionBindings).ToList());
        }

        public IEnumerator<SPRoleAssignment> GetEnumerator() { return assignments.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class SPSecurableObject
    {
        SPRoleAssignmentCollection assignments = new SPRoleAssignmentCollection();

        public bool HasUniqueRoleAssignments { get; protected set; }

        public SPRoleAssignmentCollection RoleAssignments
        {
            get { return HasUniqueRoleAssignments || FirstUniqueAncestor == null ? assignments : FirstUniqueAncestor.RoleAssignments; }
        }

        protected virtual SPSecurableObject FirstUniqueAncestor { get { return null; } }

        /// <summary>Gives the object its own permissions, starting from a copy of its parent's or from none.</summary>
        public void BreakRoleInheritance(bool copyRoleAssignments)
        {
            assignments = new SPRoleAssignmentCollection();
            if (copyRoleAssignments && FirstUniqueAncestor != null)
                foreach (SPRoleAssignment assignment in FirstUniqueAncestor.RoleAssignments)
                    assignments.Add(assignment);
            HasUniqueRoleAssignments = true;
        }
    }
}
