/*
 * Manages the set of web.config modifications that one owner name keeps on a SharePoint web
 * application. The constructor captures that owner's modifications already stored on the
 * application. The Add methods queue new EnsureChildNode or EnsureAttribute entries, and the typed
 * ones build the XPath and element markup for common config sections. Commit compares the two
 * lists and applies the difference to the farm. Any stored modification of the owner that is not
 * queued again before Commit is removed, so callers must re-add every entry they want to keep each
 * time.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint.Administration;
using Prirolin.Foundation;

namespace Prirolin.SharePoint
{
    public class WebConfigModifications
    {
        private SPWebApplication _application;
        private string _owner;
        /// <summary>
        /// A snapshot of this owner's stored modifications, taken at construction;
        /// UpdateModifications compares it with _newModifications.
        /// </summary>
        private List<SPWebConfigModification> _existingModifications = new List<SPWebConfigModification>();
        private List<SPWebConfigModification> _newModifications = new List<SPWebConfigModification>();

        public WebConfigModifications(SPWebApplication application, string owner)
        {
            if (application == null)
                throw new ArgumentNullException("application");
            if (string.IsNullOrEmpty(owner))
                throw new ArgumentNullException("owner");

            _application = application;
            _owner = owner;

            // Only entries whose Owner matches exactly are tracked; entries of other owners are
            // never touched.
            foreach (var modification in application.WebConfigModifications)
            {
                if (modification.Owner == _owner)
                    _existingModifications.Add(modification);
            }
        }

        public void AddChildNode(string name, string path, string value)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");
            if (string.IsNullOrEmpty(value))
                throw new ArgumentNullException("value");

            Logger.L.AddInformation(Category.Configuration, "Adding ChildNode: {0} xpath:{1} value:{2}", name, path, value);
            
            // For EnsureChildNode, the name is an XPath relative to path that identifies the child
            // element, which lets SharePoint tell whether the node already exists before it
            // inserts value.
            SPWebConfigModification modification = new SPWebConfigModification(name, path);
            modification.Owner = _owner;
            modification.Type = SPWebConfigModification.SPWebConfigModificationType.EnsureChildNode;
            modification.Sequence = 0;
            modification.Value = value;            
            _newModifications.Add(modification);    
        }

        public void AddAttribute(string name, string path, string value)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");
            if (string.IsNullOrEmpty(value))
                throw new ArgumentNullException("value");

            Logger.L.AddInformation(Category.Configuration, "Adding attribute: {0} xpath:{1} value:{2}", name, path, value);
            
            SPWebConfigModification modification = new SPWebConfigModification(name, path);
            modification.Owner = _owner;
            // For EnsureAttribute, the name is the attribute's name and path selects the element
            // that receives it.
            modification.Type = SPWebConfigModification.SPWebConfigModificationType.EnsureAttribute;
            modification.Sequence = 0;
            modification.Value = value;            
            _newModifications.Add(modification);                
        }        
        
        public void AddHttpModule(string name, Type implementingType)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (implementingType == null)
                throw new ArgumentNullException("implementingType");

            Logger.L.AddInformation(Category.Configuration, "Adding HttpModule: {0}", name);

            // The node is keyed by both name and assembly-qualified type: name "Auth" gives
            // "add[@name='Auth'][@type='…']", so the same name with another type is a separate
            // entry.
            string parentKey = string.Format("add[@name='{0}'][@type='{1}']", name, implementingType.AssemblyQualifiedName);
            string key = "configuration/system.web/httpModules";
            string value = string.Format("<add name=\"{0}\" type=\"{1}\" />", name, implementingType.AssemblyQualifiedName);

            AddChildNode(parentKey, key, value);
        }
        
        public void AddHttpHandler(string path, string verb, bool validate, Type implementingType)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");
            if (string.IsNullOrEmpty(verb))
                throw new ArgumentNullException("verb");
            if (implementingType == null)
                throw new ArgumentNullException("implementingType");
        
            Logger.L.AddInformation(Category.Configuration, "Adding HttpHandler: {0}", path);

            string parentKey = string.Format("add[@path='{0}'][@type='{1}']", path, implementingType.AssemblyQualifiedName);
            string key = "configuration/system.web/httpHandlers";
            // validate passes through string.Format, so the attribute is written as True or False.
            string value = string.Format("<add verb=\"{0}\" path=\"{1}\" validate=\"{2}\" type=\"{3}\" />",
                                         verb, path, validate, implementingType.AssemblyQualifiedName);

            AddChildNode(parentKey, key, value);
        }
        
        public void AddSafeControl(Type implementingType)
        {
            if (implementingType == null)
                throw new ArgumentNullException("implementingType");
            
            Logger.L.AddInformation(Category.Configuration, "Adding SafeControl: {0}", implementingType.Namespace);

            // The SafeControl entry is keyed by namespace alone and marks every type name in that
            // namespace of the type's assembly as safe.
            string parentKey = string.Format("SafeControl[@Namespace='{0}']", implementingType.Namespace);
            string key = "configuration/SharePoint/SafeControls";
            string value = string.Format("<SafeControl Assembly=\"{0}\" Namespace=\"{1}\" TypeName=\"*\" Safe=\"True\" />",
                                         implementingType.Assembly.FullName, implementingType.Namespace);

            AddChildNode(parentKey, key, value);
        }
        
        public void AddExpressionBuilder(string prefix, Type implementingType)
        {
            if (string.IsNullOrEmpty(prefix))
                throw new ArgumentNullException("prefix");
            if (implementingType == null)
                throw new ArgumentNullException("implementingType");

            Logger.L.AddInformation(Category.Configuration, "Adding Expression: {0}", prefix);

            string parentKey = string.Format("add[@expressionPrefix='{0}'][@type='{1}']",
                                             prefix, implementingType.AssemblyQualifiedName);
            string key = "configuration/system.web/compilation/expressionBuilders";
            string value = string.Format("<add expressionPrefix=\"{0}\" type=\"{1}\" />",
                                         prefix, implementingType.AssemblyQualifiedName);

            AddChildNode(parentKey, key, value);
        }
        
        public void AddAppSetting(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");
            if (string.IsNullOrEmpty(value))
                throw new ArgumentNullException("value");

            // For key "Mode" and value "Live", this queues a child node "add[@key='Mode']" under
            // configuration/appSettings with markup add key="Mode" value="Live", plus an attribute
            // "value" on configuration/appSettings/add[@key='Mode'].
            string parentKey = string.Format("add[@key='{0}']", key);
            AddChildNode(parentKey, "configuration/appSettings", string.Format("<add key=\"{0}\" value=\"{1}\" />", key, value));
            AddAttribute("value", string.Format("configuration/appSettings/add[@key='{0}']", key), value);            
        }

        public void Commit()
        {
            // Nothing is sent to the farm when the difference is empty.
            if (UpdateModifications())
            {
                // Update and ApplyWebConfigModifications are retried once a second for up to five
                // minutes while they throw InvalidOperationException; any other exception
                // propagates to the caller.
                DateTime timeOut = DateTime.Now.AddMinutes(5);
                while (timeOut > DateTime.Now)
                {
                    try
                    {
                        _application.Update();
                        _application.Farm.Services.GetValue<SPWebService>().ApplyWebConfigModifications();
                    }
                    catch (InvalidOperationException)
                    {
                        System.Threading.Thread.Sleep(1000);
                        continue;
                    }
                    break;
                }

                // Past the deadline the failure is only logged, not thrown, so callers are not
                // told it happened.
                if (DateTime.Now > timeOut)
                {
                    Logger.L.AddError(Category.Configuration, "Failed to update web.config {0}. Operation timed out", _application.GetResponseUri(SPUrlZone.Default));
                }
            }
            else
            {
                Logger.L.AddInformation(Category.Configuration, "No changes applied to web config {0} since no changes have been made", _application.GetResponseUri(SPUrlZone.Default));
            }
        }

        private bool UpdateModifications()
        {
            var changes = false;

            // Stored entries with no equal queued entry are removed, queued entries with no equal
            // stored entry are added, and entries found in both stay untouched; with stored A and
            // B and queued B and C, A is removed, C is added and the result is true.
            foreach (var modification in _existingModifications)
            {
                if (FindModification(modification, _newModifications) == null)
                {
                    _application.WebConfigModifications.Remove(modification);
                    changes = true;
                }
            }

            foreach (var modification in _newModifications)
            {
                if (FindModification(modification, _existingModifications) == null)
                {
                    _application.WebConfigModifications.Add(modification);
                    changes = true;
                }
            }

            return changes;
        }

        /// <summary>
        /// Two entries are equal when Name, Path and Value all match; Type and Sequence are not
        /// compared.
        /// </summary>
        private static SPWebConfigModification FindModification(SPWebConfigModification mod, List<SPWebConfigModification> modifications)
        {
            foreach (var modification in modifications)
            {
                if (modification.Name.Equals(mod.Name) && modification.Path.Equals(mod.Path) && modification.Value.Equals(mod.Value))
                {
                    return modification;
                }
            }
            return null;
        }
    }
}
