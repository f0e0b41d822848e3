// Stand-in for SharePoint's lists, items, fields and files (Microsoft.SharePoint), in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Microsoft.SharePoint.WebPartPages;

namespace Microsoft.SharePoint
{
    public enum SPListTemplateType
    {
        GenericList = 100, DocumentLibrary = 101, Survey = 102, Links = 103, Announcements = 104, Contacts = 105,
        Events = 106, Tasks = 107, DiscussionBoard = 108, PictureLibrary = 109, WebPageLibrary = 119
    }

    [Flags]
    public enum SPAddFieldOptions
    {
        Default = 0, AddToDefaultContentType = 1, AddToNoContentType = 2, AddToAllContentTypes = 4,
        AddFieldInternalNameHint = 8, AddFieldToDefaultView = 16, AddFieldCheckDisplayName = 32
    }

    public enum SPEventReceiverType
    {
        ItemAdding = 1, ItemUpdating = 2, ItemDeleting = 3, ItemAdded = 10001, ItemUpdated = 10002, ItemDeleted = 10003
    }

    public enum SPEventReceiverSynchronization { Default, Synchronous, Asynchronous }

    public class SPListTemplate
    {
        public enum QuickLaunchOptions { Off, On, Default }
    }

    public static class SPBuiltInFieldId
    {
        public static readonly Guid ID = new Guid("1d22ea11-1e32-424e-89ab-9fedbadb6ce1");
        public static readonly Guid Title = new Guid("fa564e0f-0c70-4ab9-b863-0177e6ddd247");
        public static readonly Guid FileLeafRef = new Guid("8553196d-ec8d-4564-9861-3dbe931050c8");
        public static readonly Guid WikiField = new Guid("c33527b4-d920-4587-b791-45024d00068a");
    }

    public class SPField
    {
        /// <summary>The site columns every web offers.</summary>
        internal static IEnumerable<SPField> SiteColumns
        {
            get
            {
                // This stub has only these six site columns, while a SharePoint web offers many
                // more built-in ones.
                yield return new SPField(SPBuiltInFieldId.ID, "ID", "ID", "Counter");
                yield return new SPField(SPBuiltInFieldId.Title, "Title", "Title", "Text");
                yield return new SPField(SPBuiltInFieldId.FileLeafRef, "FileLeafRef", "Name", "File");
                yield return new SPField(SPBuiltInFieldId.WikiField, "WikiField", "Wiki Content", "Note");
                yield return new SPField(Publishing.FieldId.AverageRatings, "AverageRating", "Rating (0-5)", "AverageRating");
                yield return new SPField(Publishing.FieldId.RatingsCount, "RatingCount", "Number of Ratings", "RatingCount");
            }
        }

        internal SPField(Guid id, string internalName, string title, string type)
        {
            Id = id;
            InternalName = internalName;
            Title = title;
            TypeAsString = type;
        }

        public Guid Id { get; private set; }
        public string InternalName { get; private set; }
        public string Title { get; set; }
        public string TypeAsString { get; private set; }

        public string SchemaXmlWithResourceTokens
        {
            // Only these four attributes appear here, while SharePoint's schema also carries
            // others such as StaticName.
            get { return new XElement("Field", new XAttribute("ID", Id.ToString("B")), new XAttribute("Name", InternalName), new XAttribute("DisplayName", Title), new XAttribute("Type", TypeAsString)).ToString(); }
        }
    }

    public class SPFieldCollection : IEnumerable<SPField>
    {
        readonly SPList list;
        readonly List<SPField> fields;

        internal SPFieldCollection(SPList list, IEnumerable<SPField> fields)
        {
            this.list = list;
            this.fields = fields.ToList();
        }

        public int Count { get { return fields.Count; } }

        public bool Contains(Guid id)
        {
            return fields.Any(f => f.Id == id);
        }

        public SPField this[Guid id]
        {
            get
            {
                SPField field = fields.FirstOrDefault(f => f.Id == id);
                if (field == null)
                    throw new ArgumentException(string.Format("Value does not fall within the expected range: no field {0}", id));
                return field;
            }
        }

        public SPField GetFieldByInternalName(string internalName)
        {
            SPField field = fields.FirstOrDefault(f => f.InternalName == internalName);
            if (field == null)
                throw new ArgumentException(string.Format("Value does not fall within the expected range: no field {0}", internalName));
            return field;
        }

        /// <summary>Adds the field the schema describes and gives its internal name.</summary>
        public string AddFieldAsXml(string schemaXml, bool addToDefaultView, SPAddFieldOptions op)
        {
            // This stub ignores the options, so the internal name is always the schema's Name.
            // SharePoint takes it from DisplayName unless AddFieldInternalNameHint is set. A
            // schema without an ID throws here, where SharePoint makes one up.
            XElement schema = XElement.Parse(schemaXml);
            var field = new SPField(new Guid((string)schema.Attribute("ID")), (string)schema.Attribute("Name"), (string)schema.Attribute("DisplayName"), (string)schema.Attribute("Type"));
            if (fields.Any(f => f.Id == field.Id || f.InternalName == field.InternalName))
                throw new SPException(string.Format("A duplicate field name \"{0}\" was found.", field.InternalName));
            fields.Add(field);
            if (addToDefaultView && list != null)
                list.DefaultView.ViewFields.Add(field.InternalName);
            return field.InternalName;
        }

        public IEnumerator<SPField> GetEnumerator() { return fields.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPViewFieldCollection : List<string>
    {
    }

    public class SPView
    {
        public SPView()
        {
            ViewFields = new SPViewFieldCollection { "Title" };
        }

        public SPViewFieldCollection ViewFields { get; private set; }
    }

    public class SPListCollection : IEnumerable<SPList>
    {
        readonly SPWeb web;
        readonly List<SPList> lists = new List<SPList>();

        internal SPListCollection(SPWeb web)
        {
            this.web = web;
        }

        public int Count { get { return lists.Count; } }

        public SPList this[Guid id]
        {
            get
            {
                SPList list = lists.FirstOrDefault(l => l.ID == id);
                if (list == null)
                    throw new SPException(string.Format("List does not exist: {0}", id));
                return list;
            }
        }

        public SPList this[string title]
        {
            get
            {
                SPList list = TryGetList(title);
                if (list == null)
                    throw new ArgumentException(string.Format("List '{0}' does not exist at site with URL '{1}'.", title, web.Url));
                return list;
            }
        }

        public SPList TryGetList(string listTitle)
        {
            return lists.FirstOrDefault(l => string.Equals(l.Title, listTitle, StringComparison.OrdinalIgnoreCase));
        }

        public Guid Add(string title, string description, string url, string featureId, int templateType, string docTemplateType, SPListTemplate.QuickLaunchOptions quickLaunchOptions)
        {
            if (TryGetList(title) != null)
                throw new SPException("A list, survey, discussion board, or document library with the specified title already exists in this Web site.  Please choose another title.");

            // This stub ignores the feature id, the document template and the quick launch option.
            var list = new SPList(web, title, description, url, (SPListTemplateType)templateType);
            lists.Add(list);
            return list.ID;
        }

        public IEnumerator<SPList> GetEnumerator() { return lists.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPList : SPSecurableObject
    {
        internal SPList(SPWeb web, string title, string description, string url, SPListTemplateType template)
        {
            // the same list of the same web gets the same id in every run of a script
            using (var md5 = System.Security.Cryptography.MD5.Create())
                ID = new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(web.Url + "/" + url)));
            ParentWeb = web;
            Title = title;
            Description = description;
            BaseTemplate = template;
            RootFolder = new SPFolder { Url = url, Files = new SPFileCollection(this) };
            Items = new SPListItemCollection(this);
            DefaultView = new SPView();
            EventReceivers = new SPEventReceiverDefinitionCollection();

            bool library = template == SPListTemplateType.DocumentLibrary || template == SPListTemplateType.WebPageLibrary;
            // A new list gets only these fields in this stub, while SharePoint lists also carry
            // Created, Modified, Author, Editor and other built-in fields.
            Fields = new SPFieldCollection(this, web.AvailableFields.Where(f => f.Id == SPBuiltInFieldId.ID || f.Id == SPBuiltInFieldId.Title
                || (library && f.Id == SPBuiltInFieldId.FileLeafRef) || (template == SPListTemplateType.WebPageLibrary && f.Id == SPBuiltInFieldId.WikiField)));
        }

        public Guid ID { get; private set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public SPListTemplateType BaseTemplate { get; private set; }
        public SPWeb ParentWeb { get; private set; }
        public SPFolder RootFolder { get; private set; }
        public SPFieldCollection Fields { get; private set; }
        public SPListItemCollection Items { get; private set; }
        public SPView DefaultView { get; private set; }
        public SPEventReceiverDefinitionCollection EventReceivers { get; private set; }

        public string DefaultDisplayFormUrl
        {
            // For a document library SharePoint puts this form in the Forms folder, which this
            // stub leaves out of the path.
            get { return ParentWeb.ServerRelativeUrl.TrimEnd('/') + "/" + RootFolder.Url + "/DispForm.aspx"; }
        }

        protected override SPSecurableObject FirstUniqueAncestor { get { return ParentWeb; } }

        /// <summary>
        /// Does nothing in this stub, because changes take effect at once, whereas SharePoint saves
        /// a list's changes only on Update.
        /// </summary>
        public void Update()
        {
        }
    }

    public class SPListItemCollection : IEnumerable<SPListItem>
    {
        readonly SPList list;
        internal readonly List<SPListItem> Items = new List<SPListItem>();

        internal SPListItemCollection(SPList list)
        {
            this.list = list;
        }

        public int Count { get { return Items.Count; } }

        /// <summary>A new item, which joins the list when it is updated.</summary>
        public SPListItem Add()
        {
            return new SPListItem(list);
        }

        public IEnumerator<SPListItem> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPListItem
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal SPListItem(SPList list)
        {
            ParentList = list;
            Properties = new Hashtable();
        }

        public int ID { get; private set; }
        public SPList ParentList { get; private set; }
        public SPFieldCollection Fields { get { return ParentList.Fields; } }
        public Hashtable Properties { get; private set; }
        public SPFile File { get; internal set; }
        public string Title { get { return this["Title"] as string; } }
        public string Name { get { return File != null ? File.Name : Title; } }

        public object this[string fieldName]
        {
            get
            {
                object value;
                // Only internal names are found here and any other name throws, while SharePoint's
                // item indexer also accepts a field's display name.
                return values.TryGetValue(Fields.GetFieldByInternalName(fieldName).InternalName, out value) ? value : null;
            }
            set { values[Fields.GetFieldByInternalName(fieldName).InternalName] = value; }
        }

        public object this[Guid fieldId]
        {
            get { return this[Fields[fieldId].InternalName]; }
            set { this[Fields[fieldId].InternalName] = value; }
        }

        public void Update()
        {
            if (ID == 0)
            {
                SPListItemCollection items = ParentList.Items;
                ID = items.Count == 0 ? 1 : items.Items.Max(i => i.ID) + 1;
                items.Items.Add(this);
            }
        }

        public void UpdateOverwriteVersion()
        {
            Update();
        }
    }

    public class SPFolder
    {
        public string Url { get; internal set; }
        public string WelcomePage { get; set; }
        public SPFileCollection Files { get; internal set; }
    }

    public class SPFileCollection : IEnumerable<SPFile>
    {
        readonly SPList list;

        internal SPFileCollection(SPList list)
        {
            this.list = list;
        }

        /// <summary>Adds an empty file with its item to the library.</summary>
        public SPFile Add(string urlOfFile)
        {
            SPListItem item = list.Items.Add();
            item.File = new SPFile(item, urlOfFile);
            item["FileLeafRef"] = urlOfFile;
            item.Update();
            return item.File;
        }

        public IEnumerator<SPFile> GetEnumerator() { return list.Items.Where(i => i.File != null).Select(i => i.File).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPFile
    {
        internal readonly List<WebPart> WebParts = new List<WebPart>();

        internal SPFile(SPListItem item, string name)
        {
            Item = item;
            Name = name;
        }

        public SPListItem Item { get; private set; }
        public string Name { get; private set; }
        public string Url { get { return Item.ParentList.RootFolder.Url + "/" + Name; } }
        public string ServerRelativeUrl { get { return Item.ParentList.ParentWeb.ServerRelativeUrl.TrimEnd('/') + "/" + Url; } }

        public SPLimitedWebPartManager GetLimitedWebPartManager(PersonalizationScope scope)
        {
            // This stub ignores the scope, while SharePoint uses it to give the shared or the
            // personal view of the page's web parts.
            return new SPLimitedWebPartManager(this);
        }
    }

    public class SPEventReceiverDefinition
    {
        readonly SPEventReceiverDefinitionCollection collection;

        internal SPEventReceiverDefinition(SPEventReceiverDefinitionCollection collection)
        {
            this.collection = collection;
        }

        public string Assembly { get; set; }
        public string Class { get; set; }
        public SPEventReceiverType Type { get; set; }
        public int SequenceNumber { get; set; }
        public SPEventReceiverSynchronization Synchronization { get; set; }

        public void Update()
        {
            if (!collection.Definitions.Contains(this))
                collection.Definitions.Add(this);
        }
    }

    public class SPEventReceiverDefinitionCollection : IEnumerable<SPEventReceiverDefinition>
    {
        internal readonly List<SPEventReceiverDefinition> Definitions = new List<SPEventReceiverDefinition>();

        public int Count { get { return Definitions.Count; } }

        /// <summary>A new definition, which joins the collection when it is updated.</summary>
        public SPEventReceiverDefinition Add()
        {
            return new SPEventReceiverDefinition(this);
        }

        public IEnumerator<SPEventReceiverDefinition> GetEnumerator() { return Definitions.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
