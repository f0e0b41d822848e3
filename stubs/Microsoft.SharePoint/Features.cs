// Stand-in for SharePoint's features (Microsoft.SharePoint): definitions installed from FEATURES/<name>/feature.xml, activated in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public enum SPFeatureScope { ScopeInvalid, Farm, WebApplication, Site, Web }

    public class SPFeatureProperty
    {
        public SPFeatureProperty(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; set; }
    }

    public class SPFeaturePropertyCollection : IEnumerable<SPFeatureProperty>
    {
        readonly List<SPFeatureProperty> properties = new List<SPFeatureProperty>();

        public SPFeatureProperty this[string name]
        {
            get { return properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>Adds the property, or replaces the value of the one of the same name.</summary>
        public void Add(SPFeatureProperty property)
        {
            properties.RemoveAll(p => string.Equals(p.Name, property.Name, StringComparison.OrdinalIgnoreCase));
            properties.Add(property);
        }

        public IEnumerator<SPFeatureProperty> GetEnumerator() { return properties.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPFeatureDefinition
    {
        internal SPFeatureDefinition(DirectoryInfo folder)
        {
            XElement feature = XElement.Load(Path.Combine(folder.FullName, "feature.xml"));
            DisplayName = folder.Name;
            Id = new Guid((string)feature.Attribute("Id"));
            Scope = (SPFeatureScope)Enum.Parse(typeof(SPFeatureScope), (string)feature.Attribute("Scope"), true);
            ReceiverAssembly = (string)feature.Attribute("ReceiverAssembly");
            ReceiverClass = (string)feature.Attribute("ReceiverClass");
            Properties = new SPFeaturePropertyCollection();
            foreach (XElement property in feature.Descendants().Where(e => e.Name.LocalName == "Property"))
                Properties.Add(new SPFeatureProperty((string)property.Attribute("Key"), (string)property.Attribute("Value")));
            // Only Control elements of the element manifests are kept. Every other element type in
            // them is ignored, so activating a feature here provisions nothing else.
            Controls = feature.Descendants().Where(e => e.Name.LocalName == "ElementManifest")
                .SelectMany(m => XElement.Load(Path.Combine(folder.FullName, (string)m.Attribute("Location"))).Elements())
                .Where(e => e.Name.LocalName == "Control").ToList();
        }

        public Guid Id { get; private set; }
        public string DisplayName { get; private set; }
        public SPFeatureScope Scope { get; private set; }
        public string ReceiverAssembly { get; private set; }
        public string ReceiverClass { get; private set; }
        public SPFeaturePropertyCollection Properties { get; private set; }

        /// <summary>The Control elements of the feature's element manifests.</summary>
        internal List<XElement> Controls { get; private set; }

        internal SPFeatureReceiver CreateReceiver()
        {
            if (string.IsNullOrEmpty(ReceiverClass))
                return null;
            return (SPFeatureReceiver)Activator.CreateInstance(Type.GetType(ReceiverClass + ", " + ReceiverAssembly, true));
        }
    }

    public class SPFeatureDefinitionCollection : IEnumerable<SPFeatureDefinition>
    {
        readonly List<SPFeatureDefinition> definitions = new List<SPFeatureDefinition>();

        internal void Install(string featuresFolder)
        {
            // Installs every folder under FEATURES at once, when the farm is first built.
            // SharePoint installs a feature only when asked to.
            if (Directory.Exists(featuresFolder))
                foreach (DirectoryInfo folder in new DirectoryInfo(featuresFolder).GetDirectories())
                    definitions.Add(new SPFeatureDefinition(folder));
        }

        public SPFeatureDefinition this[string name]
        {
            get { return definitions.FirstOrDefault(d => string.Equals(d.DisplayName, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public SPFeatureDefinition this[Guid id]
        {
            get { return definitions.FirstOrDefault(d => d.Id == id); }
        }

        public IEnumerator<SPFeatureDefinition> GetEnumerator() { return definitions.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPFeature
    {
        internal SPFeature(SPFeatureDefinition definition, object parent)
        {
            Definition = definition;
            Parent = parent;
            Properties = new SPFeaturePropertyCollection();
            foreach (SPFeatureProperty property in definition.Properties)
                Properties.Add(new SPFeatureProperty(property.Name, property.Value));
        }

        public SPFeatureDefinition Definition { get; private set; }
        public Guid DefinitionId { get { return Definition.Id; } }
        public object Parent { get; private set; }
        public SPFeaturePropertyCollection Properties { get; private set; }
    }

    public class SPFeatureReceiverProperties
    {
        internal SPFeatureReceiverProperties(SPFeature feature)
        {
            Feature = feature;
        }

        public SPFeature Feature { get; private set; }
        public SPFeatureDefinition Definition { get { return Feature.Definition; } }
    }

    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties)
        {
        }

        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
        }
    }

    /// <summary>The features active on a farm, web application, site collection or web.</summary>
    public class SPFeatureCollection : IEnumerable<SPFeature>
    {
        readonly object parent;
        readonly List<SPFeature> features = new List<SPFeature>();

        internal SPFeatureCollection(object parent)
        {
            this.parent = parent;
        }

        SPFeatureScope Scope
        {
            get { return parent is SPFarm ? SPFeatureScope.Farm : parent is SPWebApplication ? SPFeatureScope.WebApplication : parent is SPSite ? SPFeatureScope.Site : SPFeatureScope.Web; }
        }

        public SPFeature this[Guid featureId]
        {
            get { return features.FirstOrDefault(f => f.DefinitionId == featureId); }
        }

        public SPFeature Add(Guid featureId)
        {
            return Add(featureId, new SPFeatureProperty[0]);
        }

        /// <summary>Activates the feature with its definition's properties overlaid by the given ones, and calls its receiver.</summary>
        public SPFeature Add(Guid featureId, IEnumerable<SPFeatureProperty> properties)
        {
            SPFeatureDefinition definition = SPFarm.Local.FeatureDefinitions[featureId];
            if (definition == null)
                throw new SPException(string.Format("Feature with Id '{0}' is not installed in this farm.", featureId));
            if (definition.Scope != Scope)
                throw new SPException(string.Format("The feature '{0}' is scoped {1} and cannot be activated at the {2} scope.", definition.DisplayName, definition.Scope, Scope));
            if (this[featureId] != null)
                throw new SPException(string.Format("Feature '{0}' is already activated at this scope.", definition.DisplayName));

            var feature = new SPFeature(definition, parent);
            foreach (SPFeatureProperty property in properties)
                feature.Properties.Add(property);
            features.Add(feature);
            try
            {
                SPFeatureReceiver receiver = definition.CreateReceiver();
                if (receiver != null)
                    receiver.FeatureActivated(new SPFeatureReceiverProperties(feature));
            }
            catch
            {
                features.Remove(feature);
                throw;
            }
            return feature;
        }

        public void Remove(Guid featureId)
        {
            SPFeature feature = this[featureId];
            if (feature == null)
                throw new SPException(string.Format("Feature with Id '{0}' is not activated at this scope.", featureId));

            // Only FeatureDeactivating is called. No other receiver events, such as uninstalling,
            // are raised here.
            SPFeatureReceiver receiver = feature.Definition.CreateReceiver();
            if (receiver != null)
                receiver.FeatureDeactivating(new SPFeatureReceiverProperties(feature));
            features.Remove(feature);
        }

        public IEnumerator<SPFeature> GetEnumerator() { return features.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
