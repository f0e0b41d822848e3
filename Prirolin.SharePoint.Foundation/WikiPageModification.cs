/*
 * Rebuilds a wiki page from a text template and a set of web parts placed at named placeholders. A
 * caller constructs it for a file that has the wiki field, loads the template, registers web parts
 * under placeholder names and calls Commit once. Commit acts only on a page not yet marked
 * customized in the item's property bag. It deletes the page's web parts, writes the expanded
 * template to the wiki field, adds the registered parts to the wpz zone and sets the marker, so
 * later runs leave the page as it is.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace Prirolin.SharePoint
{
    public class WikiPageModification
    {
        /// <summary>
        /// The property-bag key whose True value marks the page as already generated; it is read at
        /// construction and written by Commit.
        /// </summary>
        private const string CustomizedKey = "SOLLAZA.Customized";
        
        private SPFile _file;
        private SPLimitedWebPartManager _manager;
        private string _template;
        private bool _customized;

        private Dictionary<string, WebPart> _positionMapping = new Dictionary<string, WebPart>();
        private Dictionary<string, Guid> _keyMapping = new Dictionary<string, Guid>();

        public WikiPageModification(SPFile file)
        {
            if (file == null)
                throw new ArgumentNullException("file");
            if (file.Item.Fields.FindById(SPBuiltInFieldId.WikiField) == null)
                throw new ArgumentOutOfRangeException("The file is missing the wiki field");

            _file = file;
            _manager = _file.GetLimitedWebPartManager(PersonalizationScope.Shared);
            // A missing key reads as False, so a page that was never processed counts as not
            // customized.
            _customized = Convert.ToBoolean(_file.Item.Properties.Read<string>(CustomizedKey, false.ToString()));
        }

        public void LoadTemplate(string content)
        {
            _template = content;
        }

        public void Commit()
        {
            try
            {
                if (!_customized)
                {
                    while (_manager.WebParts.Count > 0)
                    {
                        // Deleting index 0 until the collection is empty avoids enumerating it
                        // while removing from it.
                        _manager.DeleteWebPart(_manager.WebParts[0]);
                    }

                    _file.Item[SPBuiltInFieldId.WikiField] = ExpandTemplate();                
                    _file.Item.Properties.Write(CustomizedKey, true.ToString());
                    // UpdateOverwriteVersion saves the item without creating a new version.
                    _file.Item.UpdateOverwriteVersion();
                }
            }
            finally
            {
                // The manager is disposed even on failure, so an instance supports a single
                // Commit.
                _manager.Dispose();
            }
        }

        public void Register(WebPart webPart, string placeholder)
        {
            // The hyphenated GUID is placed in the wiki markup first and reshaped for the web part
            // ID later; registering the same placeholder twice makes Dictionary.Add throw.
            webPart.ID = Guid.NewGuid().ToString("D");
            _positionMapping.Add(placeholder, webPart);
        }

        public WebPart Register(SPList list, string placeholder)
        {
            WebPart webPart = SPWebPartManager.CreateWebPartFromList(list, false);
            Register(webPart, placeholder);
            return webPart;
        }
        
        private string ExpandTemplate()
        {
            var content = _template;
            WebPart webPart;

            foreach (var placeholder in _positionMapping.Keys)
            {
                webPart = _positionMapping[placeholder];
                
                // The markup uses the hyphenated ID, and the ID is rewritten only afterwards. For
                // example, "[Docs]" becomes the div block whose class and div_ id carry the GUID,
                // and the part's ID becomes g_ followed by the GUID with underscores for hyphens.
                content = content.Replace("[" + placeholder + "]", Render(webPart.ID));

                webPart.ID = "g_" + webPart.ID.Replace('-', '_');
                // Each registered part is added to the wpz zone at index 0.
                _manager.AddWebPart(webPart, "wpz", 0);
            }

            return content;
        }

        private string Render(string id)
        {
            return "\t\t<div class=\"ms-rtestate-read ms-rte-wpbox\" contentEditable=\"false\">" +
                   "\t\t\t<div class=\"ms-rtestate-read " + id + "\" id=\"div_" + id + "\" />" +
                   "\t\t\t<div style='display:none' id=\"vid_" + id + "\" />" +
                   "\t\t</div>";
        }
    }
}
