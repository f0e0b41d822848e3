// Stand-in for SharePoint's farm administration object model (Microsoft.SharePoint.Administration): an in-memory farm.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.SharePoint.Utilities;
using Microsoft.Web.Administration;

namespace Microsoft.SharePoint.Administration
{
    public enum SPUrlZone { Default, Intranet, Internet, Custom, Extranet }
    public enum SPServerRole { Invalid, WebFrontEnd, Application, SingleServer }
    public enum SPPrefixType { Explicit, WildcardInclusion }
    public enum SPJobLockType { None, ContentDatabase, Job }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PersistedAttribute : Attribute
    {
    }

    public class SPUpdatedConcurrencyException : SPException
    {
        public SPUpdatedConcurrencyException(string message) : base(message) { }
    }

    /// <summary>An object of the farm's configuration store: Update writes its [Persisted] fields and Properties, GetChild reads them back into a fresh object.</summary>
    public class SPPersistedObject
    {
        class Record
        {
            public Type Type;
            public string Name;
            public Guid Id;
            public int Version;
            public Dictionary<FieldInfo, object> Fields;
            public Hashtable Properties;
        }

        static readonly Dictionary<string, Record> store = new Dictionary<string, Record>();

        int version;
        Hashtable properties = new Hashtable();

        public string Name { get; private set; }
        public Guid Id { get; private set; }
        public SPPersistedObject Parent { get; private set; }
        public Hashtable Properties { get { return properties; } }
        public SPFarm Farm { get { return SPFarm.Local; } }

        protected SPPersistedObject()
        {
        }

        protected SPPersistedObject(string name, SPPersistedObject parent)
        {
            Name = name;
            Parent = parent;
            Id = Guid.NewGuid();
        }

        string Key { get { return KeyOf(Parent.Id, Name); } }

        static string KeyOf(Guid parentId, string name)
        {
            return parentId + "/" + name;
        }

        static IEnumerable<FieldInfo> PersistedFields(Type type)
        {
            for (; type != null; type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsDefined(typeof(PersistedAttribute), false))
                        yield return f;
        }

        /// <summary>
        /// The store is a static dictionary of this process, keyed by the parent's id and the name,
        /// unlike SharePoint, which writes the object to the configuration database.
        /// </summary>
        public virtual void Update()
        {
            Record stored;
            if (store.TryGetValue(Key, out stored) && stored.Version > version)
                throw new SPUpdatedConcurrencyException(string.Format("An update conflict has occurred: {0} was changed since it was read.", Name));

            store[Key] = new Record
            {
                Type = GetType(),
                Name = Name,
                Id = Id,
                Version = ++version,
                Fields = PersistedFields(GetType()).ToDictionary(f => f, f => f.GetValue(this)),
                Properties = new Hashtable(properties)
            };
        }

        public virtual void Delete()
        {
            store.Remove(Key);
        }

        public T GetChild<T>(string name) where T : SPPersistedObject
        {
            Record r;
            if (!store.TryGetValue(KeyOf(Id, name), out r) || !typeof(T).IsAssignableFrom(r.Type))
                return null;

            T child = (T)Activator.CreateInstance(r.Type, true);
            child.Name = name;
            child.Id = r.Id;
            child.Parent = this;
            child.version = r.Version;
            child.properties = new Hashtable(r.Properties);
            foreach (var field in r.Fields)
                field.Key.SetValue(child, field.Value);
            child.OnDeserialization();
            return child;
        }

        internal IEnumerable<SPPersistedObject> Children()
        {
            foreach (string name in store.Where(s => s.Key == KeyOf(Id, s.Value.Name)).Select(s => s.Value.Name).ToList())
                yield return GetChild<SPPersistedObject>(name);
        }

        protected virtual void OnDeserialization()
        {
        }

        public override string ToString()
        {
            return Name;
        }

        public virtual SPPersistedObject Clone()
        {
            SPPersistedObject copy = (SPPersistedObject)MemberwiseClone();
            copy.properties = new Hashtable(properties);
            return copy;
        }
    }

    public class SPServer
    {
        public string Address { get; internal set; }
        public SPServerRole Role { get; internal set; }
    }

    public class SPServiceCollection : List<SPPersistedObject>
    {
        public T GetValue<T>() where T : SPPersistedObject
        {
            return this.OfType<T>().FirstOrDefault();
        }
    }

    public class SPFarm : SPPersistedObject
    {
        static SPFarm local;

        public static SPFarm Local
        {
            get
            {
                if (local == null)
                {
                    // Builds the farm on first use, whereas SharePoint gives null when the machine
                    // is not joined to a farm.
                    local = new SPFarm();
                    local.Services.Add(SPWebService.ContentService);
                    local.FeatureDefinitions.Install(Path.Combine(SPUtility.Hive, "FEATURES"));
                }
                return local;
            }
        }

        SPFarm() : base("SharePoint_Config", null)
        {
            Servers = new List<SPServer> { new SPServer { Address = Environment.MachineName, Role = SPServerRole.SingleServer } };
            Services = new SPServiceCollection();
            FeatureDefinitions = new SPFeatureDefinitionCollection();
            AlternateUrlCollections = new SPAlternateUrlCollectionManager();
            Features = new SPFeatureCollection(this);
        }

        public List<SPServer> Servers { get; private set; }
        public SPServiceCollection Services { get; private set; }
        public SPFeatureDefinitionCollection FeatureDefinitions { get; private set; }
        public SPAlternateUrlCollectionManager AlternateUrlCollections { get; private set; }
        public SPFeatureCollection Features { get; private set; }
    }

    public class SPAlternateUrl
    {
        public SPAlternateUrl(Uri uri, SPUrlZone zone)
        {
            Uri = uri;
            UrlZone = zone;
        }

        public Uri Uri { get; private set; }
        public SPUrlZone UrlZone { get; private set; }
    }

    public class SPAlternateUrlCollectionManager
    {
        /// <summary>Gives the uri on the address its web application has for the zone.</summary>
        public Uri RebaseUriWithAlternateUri(Uri uri, SPUrlZone zone)
        {
            SPWebApplication application = SPWebApplication.Lookup(uri);
            if (application == null)
                return uri;

            return new Uri(application.GetResponseUri(zone), uri.PathAndQuery);
        }
    }

    public class SPWebService : SPPersistedObject
    {
        static SPWebService contentService;

        public static SPWebService ContentService
        {
            get { return contentService ?? (contentService = new SPWebService()); }
        }

        SPWebService() : base("", null)
        {
            QuotaTemplates = new SPQuotaTemplateCollection();
            WebApplications = new List<SPWebApplication>();
        }

        public SPQuotaTemplateCollection QuotaTemplates { get; private set; }
        public List<SPWebApplication> WebApplications { get; private set; }

        /// <summary>Writes each web application's web.config from its original content and the modifications it last stored.</summary>
        public void ApplyWebConfigModifications()
        {
            // Writes each web.config directly into the default zone's folder, starting from the
            // fixed WebConfig text. SharePoint instead applies the modifications on every server
            // through a timer job.
            foreach (SPWebApplication application in WebApplications)
            {
                var config = new XmlDocument();
                config.LoadXml(SPWebApplication.WebConfig);
                foreach (SPWebConfigModification modification in application.StoredModifications.OrderBy(m => m.Sequence))
                {
                    XmlElement node = config.SelectSingleNode(modification.Path) as XmlElement;
                    if (node == null)
                        continue;

                    if (modification.Type == SPWebConfigModification.SPWebConfigModificationType.EnsureAttribute)
                    {
                        node.SetAttribute(modification.Name, modification.Value);
                    }
                    else if (node.SelectSingleNode(modification.Name) == null)
                    {
                        XmlDocumentFragment fragment = config.CreateDocumentFragment();
                        fragment.InnerXml = modification.Value;
                        node.AppendChild(fragment);
                    }
                }
                config.Save(application.WebConfigPath);
            }
        }
    }

    public class SPIisSettings
    {
        public string ServerComment { get; internal set; }
        public DirectoryInfo Path { get; internal set; }
    }

    public class SPPrefix
    {
        public string Name { get; internal set; }
        public SPPrefixType PrefixType { get; internal set; }
    }

    public class SPWebApplication : SPPersistedObject
    {
        internal const string WebConfig =
            "<configuration><appSettings /><SharePoint><SafeControls /></SharePoint>" +
            "<system.web><compilation><expressionBuilders /></compilation><httpModules /><httpHandlers /></system.web></configuration>";

        internal SPWebApplication(string name, Uri url) : base(name, SPWebService.ContentService)
        {
            AlternateUrls = new List<SPAlternateUrl> { new SPAlternateUrl(url, SPUrlZone.Default) };
            Prefixes = new List<SPPrefix>
            {
                new SPPrefix { Name = "", PrefixType = SPPrefixType.Explicit },
                new SPPrefix { Name = "sites", PrefixType = SPPrefixType.WildcardInclusion }
            };
            Sites = new List<SPSite>();
            Features = new SPFeatureCollection(this);
            WebConfigModifications = new Collection<SPWebConfigModification>();
            JobDefinitions = new SPJobDefinitionCollection(this);

            DirectoryInfo path = Directory.CreateDirectory(System.IO.Path.Combine(SPUtility.Hive, "..", "inetpub", "VirtualDirectories", name));
            IisSettings = new Dictionary<SPUrlZone, SPIisSettings> { { SPUrlZone.Default, new SPIisSettings { ServerComment = name, Path = path } } };
            File.WriteAllText(WebConfigPath, WebConfig);

            foreach (SPServer server in SPFarm.Local.Servers)
            {
                ServerManager iis = ServerManager.OpenRemote(server.Address);
                iis.Sites.Add(name, url.Scheme, string.Format("*:{0}:{1}", url.Port, url.Host), path.FullName);
                iis.CommitChanges();
            }
            SPWebService.ContentService.WebApplications.Add(this);
        }

        internal List<SPWebConfigModification> StoredModifications = new List<SPWebConfigModification>();

        internal string WebConfigPath { get { return System.IO.Path.Combine(IisSettings[SPUrlZone.Default].Path.FullName, "web.config"); } }

        public List<SPAlternateUrl> AlternateUrls { get; private set; }
        public Dictionary<SPUrlZone, SPIisSettings> IisSettings { get; private set; }
        public List<SPPrefix> Prefixes { get; private set; }
        public List<SPSite> Sites { get; private set; }
        public SPFeatureCollection Features { get; private set; }
        public Collection<SPWebConfigModification> WebConfigModifications { get; private set; }
        public SPJobDefinitionCollection JobDefinitions { get; private set; }

        public Uri GetResponseUri(SPUrlZone zone)
        {
            SPAlternateUrl url = AlternateUrls.FirstOrDefault(u => u.UrlZone == zone) ?? AlternateUrls[0];
            return url.Uri;
        }

        /// <summary>Stores its web.config modifications for ApplyWebConfigModifications; the rest lives in memory.</summary>
        public override void Update()
        {
            // Stores only the web.config modifications and keeps no record in the store, whereas
            // SharePoint's Update persists the web application's whole state.
            StoredModifications = WebConfigModifications.ToList();
        }

        public static SPWebApplication Lookup(Uri requestUri)
        {
            SPAlternateUrl match;
            return Lookup(requestUri, out match);
        }

        internal static SPWebApplication Lookup(Uri requestUri, out SPAlternateUrl match)
        {
            foreach (SPWebApplication application in SPWebService.ContentService.WebApplications)
            {
                match = application.AlternateUrls.FirstOrDefault(u => Uri.Compare(u.Uri, requestUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0);
                if (match != null)
                    return application;
            }
            match = null;
            return null;
        }
    }

    public class SPWebConfigModification
    {
        public enum SPWebConfigModificationType { EnsureChildNode, EnsureAttribute, EnsureSection }

        public SPWebConfigModification(string name, string xpath)
        {
            Name = name;
            Path = xpath;
        }

        public string Name { get; set; }
        public string Path { get; set; }
        public string Owner { get; set; }
        public uint Sequence { get; set; }
        public string Value { get; set; }
        public SPWebConfigModificationType Type { get; set; }
    }

    public class SPQuota
    {
        public ushort QuotaID { get; set; }
    }

    public class SPQuotaTemplate : SPQuota
    {
        public string Name { get; set; }
        public long StorageMaximumLevel { get; set; }
        public long StorageWarningLevel { get; set; }
        public double UserCodeMaximumLevel { get; set; }
        public double UserCodeWarningLevel { get; set; }
        public int InvitedUserMaximumLevel { get; set; }
    }

    public class SPQuotaTemplateCollection : IEnumerable<SPQuotaTemplate>
    {
        readonly List<SPQuotaTemplate> templates = new List<SPQuotaTemplate>();

        public SPQuotaTemplate this[string name]
        {
            get { return templates.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>Adds the template under a new id; its name must be new.</summary>
        public void Add(SPQuotaTemplate template)
        {
            if (this[template.Name] != null)
                throw new SPException(string.Format("A quota template named {0} already exists.", template.Name));
            template.QuotaID = (ushort)(templates.Count == 0 ? 1 : templates.Max(t => t.QuotaID) + 1);
            templates.Add(template);
        }

        public IEnumerator<SPQuotaTemplate> GetEnumerator() { return templates.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPJobDefinition : SPPersistedObject
    {
        [Persisted]
        string title;

        public SPJobDefinition()
        {
        }

        /// <summary>
        /// The server and lock type arguments are ignored in this stub, unlike SharePoint, which
        /// keeps them on the job definition.
        /// </summary>
        public SPJobDefinition(string name, SPWebApplication webApplication, SPServer server, SPJobLockType lockType)
            : base(name, webApplication)
        {
        }

        public string Title { get { return title; } set { title = value; } }
        public virtual string Description { get { return string.Empty; } }
        public SPWebApplication WebApplication { get { return Parent as SPWebApplication; } }

        public virtual void Execute(Guid targetInstanceId)
        {
        }
    }

    public class SPJobDefinitionCollection : IEnumerable<SPJobDefinition>
    {
        readonly SPWebApplication application;

        internal SPJobDefinitionCollection(SPWebApplication application)
        {
            this.application = application;
        }

        public T GetValue<T>(string name) where T : SPJobDefinition
        {
            return application.GetChild<T>(name);
        }

        public IEnumerator<SPJobDefinition> GetEnumerator() { return application.Children().OfType<SPJobDefinition>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
