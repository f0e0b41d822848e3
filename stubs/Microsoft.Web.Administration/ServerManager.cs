// Stand-in for IIS's configuration API (Microsoft.Web.Administration): one in-memory IIS per server name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Web.Administration
{
    public class Binding
    {
        public string Protocol { get; internal set; }
        public string BindingInformation { get; internal set; }
    }

    public class BindingCollection : IEnumerable<Binding>
    {
        internal readonly List<Binding> Bindings = new List<Binding>();

        public int Count { get { return Bindings.Count; } }

        public Binding Add(string bindingInformation, string bindingProtocol)
        {
            var binding = new Binding { BindingInformation = bindingInformation, Protocol = bindingProtocol };
            Bindings.Add(binding);
            return binding;
        }

        public IEnumerator<Binding> GetEnumerator() { return Bindings.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Site
    {
        internal Site(string name)
        {
            Name = name;
            Bindings = new BindingCollection();
        }

        public string Name { get; private set; }
        public BindingCollection Bindings { get; private set; }

        internal Site Copy()
        {
            var copy = new Site(Name);
            foreach (Binding binding in Bindings)
                copy.Bindings.Add(binding.BindingInformation, binding.Protocol);
            return copy;
        }
    }

    public class SiteCollection : IEnumerable<Site>
    {
        internal readonly List<Site> Sites = new List<Site>();

        public Site this[string name]
        {
            get { return Sites.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>
        /// The physical path is ignored in this stub, unlike IIS, which gives the new site a root
        /// application whose virtual directory points at that path.
        /// </summary>
        public Site Add(string name, string bindingProtocol, string bindingInformation, string physicalPath)
        {
            if (this[name] != null)
                throw new ArgumentException(string.Format("Cannot add duplicate collection entry of type 'site' with unique key attribute 'name' set to '{0}'", name));
            var site = new Site(name);
            site.Bindings.Add(bindingInformation, bindingProtocol);
            Sites.Add(site);
            return site;
        }

        public IEnumerator<Site> GetEnumerator() { return Sites.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Works on a copy of a server's configuration; CommitChanges makes the copy the server's.</summary>
    public class ServerManager : IDisposable
    {
        static readonly Dictionary<string, List<Site>> servers = new Dictionary<string, List<Site>>(StringComparer.OrdinalIgnoreCase);

        readonly string serverName;

        ServerManager(string serverName)
        {
            this.serverName = serverName;
            Sites = new SiteCollection();
            List<Site> committed;
            if (servers.TryGetValue(serverName, out committed))
                Sites.Sites.AddRange(committed.Select(s => s.Copy()));
        }

        public static ServerManager OpenRemote(string serverName)
        {
            return new ServerManager(serverName);
        }

        public SiteCollection Sites { get; private set; }

        public void CommitChanges()
        {
            servers[serverName] = Sites.Select(s => s.Copy()).ToList();
        }

        public void Dispose()
        {
        }
    }
}
