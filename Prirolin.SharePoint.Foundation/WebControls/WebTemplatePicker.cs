using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

using Prirolin.Foundation;

namespace Prirolin.SharePoint.WebControls
{
	/// <summary>
	/// Provides a client-side web-template picker control.
	/// 
	/// This control provides the possibility of selecting a web-template from a client-side picker interface supporting
	/// multiple-tabs for each web-template category. The control also allows the user to select the appropriate UI language
	/// </summary>
	[ToolboxData("<{0}:WebTemplatePicker runat=server></{0}:WebTemplatePicker>")]
	public class WebTemplatePicker : WebControl
	{
		/// <summary>
		/// Contains an array of all available web-templates
		/// </summary>
		private SPWebTemplate[] _availableTemplates;

		/// <summary>
		/// Contains all available web-template categories
		/// </summary>
		private string[] _availableCategories;

		/// <summary>
		/// Contains the name of the selected template
		/// </summary>
		private string _selectedTemplate;

		/// <summary>
		/// Contains the name of the selected category
		/// </summary>
		private string _selectedCategory;

		/// <summary>
		/// Contains the 'control-UI' for picking a language
		/// </summary>
		private DropDownList _languagePicker;

		/// <summary>
		/// The UI Language
		/// </summary>
		public uint Lcid
		{
			get
			{
				EnsureChildControls();

				// Before OnLoad creates the picker, or when nothing is selected, this falls back
				// to the current web's language. The item values are invariant-culture LCID
				// strings.
				if (_languagePicker != null && _languagePicker.Items.Count > 0 && string.IsNullOrEmpty(_languagePicker.SelectedValue) == false)
				{
					return Convert.ToUInt32(_languagePicker.SelectedValue);
				}

				return Microsoft.SharePoint.SPContext.Current.Web.Language;
			}
		}

		/// <summary>
		/// The selected web-template name
		/// </summary>
		public string SelectedTemplate
		{
			get
			{
				if (string.IsNullOrEmpty(_selectedTemplate))
				{
					// Falls back to the hidden field that RegisterClientScripts writes and
					// OnWebTemplateChange updates in the browser.
					_selectedTemplate = Page.Request.Form["SelectedTemplate"];
				}

				return _selectedTemplate;
			}

			set
			{
				_selectedTemplate = value;
			}
		}

		/// <summary>
		/// The name of the currently selected category
		/// </summary>
		public string SelectedCategory
		{
			get
			{
				if (string.IsNullOrEmpty(_selectedCategory))
				{
					_selectedCategory = Page.Request.Form["SelectedCategory"];
				}

				// With nothing posted, the first category is the default. With no allowed
				// templates there is no category and this stays empty.
				if (string.IsNullOrEmpty(_selectedCategory))
				{
					LoadAvailableTemplates();
					if (_availableCategories.Length > 0)
					{
						_selectedCategory = _availableCategories[0];
					}
				}

				return _selectedCategory;
			}

			set
			{
				_selectedCategory = value;
			}
		}

		/// <summary>
		/// Called when the control is loaded
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Order matters. The language picker must exist before the templates load, since they
			// are queried in Lcid's language. The arrays must be filled before the tabs, lists and
			// scripts are built from them.
			base.OnLoad(e);

			//	Start by creating the language control
			Controls.Add(CreateLanguagePicker());

			//	Load all the available web-templates
			LoadAvailableTemplates();

			//	Create the category tab-header
			Controls.Add(CreateTabsRow());
		
			//	Create the template picker
			Controls.Add(CreatePickerLists());

			//	Create the description part of the UI
			Controls.Add(CreateDescriptionText());

			//	The last step is to re-generate all our client side requirements JavaScript, CSS, Values etc.
			RegisterClientScripts();
		}

		/// <summary>
		/// Creates the language-picker interface
		/// </summary>
		private Control CreateLanguagePicker()
		{
			SPWeb web = Microsoft.SharePoint.SPContext.Current.Web;

			Table t = new Table();
			TableRow r = new TableRow();
			t.Rows.Add(r);

			TableCell tc1 = new TableCell();
			TableCell tc2 = new TableCell();
			r.Cells.Add(tc1);
			r.Cells.Add(tc2);

			tc1.Controls.Add(new Label { Text = SOLLAZA_Foundation_Resources.LanguagePicker_Label });
			
			_languagePicker = new DropDownList();
			// Changing the language posts back, so templates and categories are rebuilt in that
			// language.
			_languagePicker.AutoPostBack = true;
			tc2.Controls.Add(_languagePicker);

			SPLanguageCollection languages = web.RegionalSettings.InstalledLanguages;
			if (languages != null)
			{
				// Keyed by display name, so options come out alphabetically. Two languages with
				// the same display name would make Add throw.
				SortedList list = new SortedList();
				for (int i = 0; i < languages.Count; i++)
				{
					int lcid = languages[i].LCID;
					string displayName = languages[i].DisplayName;
					ListItem listItem = new ListItem(displayName, lcid.ToString(CultureInfo.InvariantCulture));

					list.Add(displayName, listItem);
				}

				for (int i = 0; i < list.Count; i++)
				{
					_languagePicker.Items.Add((ListItem)list.GetByIndex(i));
				}
			}

			//	Only set it if it's the first request
			if (Page.IsPostBack == false)
			{
				// An item is selected only if its value equals the web's LCID as text, so none is
				// selected when that language is not installed.
				_languagePicker.ClearSelection();
				string webLanguage = web.Language.ToString();

				foreach (ListItem item in _languagePicker.Items)
				{
					item.Selected = (item.Value == webLanguage);
				}
			}


			return t;
		}

		/// <summary>
		/// Creates the category tabs interface
		/// </summary>
		private LiteralControl CreateTabsRow()
		{
			// Craeate the HTML literal that will contain the categories and be rendered on the page
			StringBuilder tabHeader = new StringBuilder();

			// The overall class-wrapper
			tabHeader.Append("<div class=\"ms-templatepicker\">");

			for (int i = 0; i < _availableCategories.Length; i++)
			{
				string category = _availableCategories[i];
				string cssClass = "ms-templatepickerunselected";

				if (category == SelectedCategory)
				{
					cssClass = "ms-templatepickerselected";
				}

				// Tabs are addressed by index i. Category_i here must pair with Templates_i in
				// CreatePickerLists, and both follow _availableCategories order.
				tabHeader.AppendFormat("<div class=\"{0}\" id=\"Category_{1}\"><div><a href=\"javascript:ShowWebTemplates('{1}','{2}')\">{2}</a></div></div>", cssClass, i, category);
			}
			
			tabHeader.Append("</div>");

			return new LiteralControl(tabHeader.ToString());
		}

		/// <summary>
		/// Creates the list-boxes with web-templates
		/// </summary>
		private LiteralControl CreatePickerLists()
		{
			StringBuilder s = new StringBuilder();

			// One hidden select per category, with the same index as its tab. Options follow the
			// title order of _availableTemplates.
			for (int i = 0; i < _availableCategories.Length; i++)
			{
				string category = _availableCategories[i];

				// HTML select
				s.AppendFormat("<select id=\"Templates_{0}\" style=\"display:none\" class=\"ms-templatepicker\" onchange=\"OnWebTemplateChange(this)\" size=\"12\">", i);

				// For each item
				for (int ii = 0; ii < _availableTemplates.Length; ii++)
				{
					SPWebTemplate template = _availableTemplates[ii];

					if (template.DisplayCategory == category)
					{
						// HTML options
						s.AppendFormat("<option value=\"{0}\">{1}</option>", template.Name, template.Title);
					}
				}

				s.Append("</select>");
			}

			return new LiteralControl(s.ToString());
		}

		/// <summary>
		/// Creates an empty text-placeholder for the description of the selected template
		/// </summary>
		private LiteralControl CreateDescriptionText()
		{
			// OnWebTemplateChange fills the span from the descriptions array.
			return new LiteralControl("<div style=\"width: 375px\" class=\"ms-descriptiontext\"><span id=\"WebTemplateDescription\"></span></div>");
		}

		/// <summary>
		/// Loads all the available web-templates
		/// </summary>
		private void LoadAvailableTemplates()
		{
			// The result is cached for the life of this control instance. Both arrays are assigned
			// together at the end.
			if (_availableTemplates != null && _availableCategories != null)
			{
				return;
			}

			// Query the available web-templates
			SPWebTemplateCollection templates = Microsoft.SharePoint.SPContext.Current.Site.GetWebTemplates(this.Lcid);

			// Pre-filtering, ensures that we have only the allowed web-templates - uses the web-provisioning settings
			string[] allowedSiteDefinitions = SiteProvisioningExtensions.GetSiteProvisioningSettings(SPContext.Current.Site.WebApplication).WebTemplates;

			List<SPWebTemplate> filteredTemplates = new List<SPWebTemplate>();
			List<string> categoryNames = new List<string>();

			// Filter the templates based on the list of available templates
			foreach (SPWebTemplate template in templates)
			{
				// Names match ignoring case. Categories come only from templates that pass both
				// filters, so every tab has at least one option. Category order is the order of
				// first appearance, not sorted.
				if (allowedSiteDefinitions.Contains(template.Name, StringComparer.InvariantCultureIgnoreCase))
				{
					if (template.IsSubWebOnly == false)
					{
						//	Update the list of categories if it's unique
						if (categoryNames.Contains(template.DisplayCategory) == false)
						{
							categoryNames.Add(template.DisplayCategory);
						}

						// Add the template to the available templates list
						filteredTemplates.Add(template);
					}
				}
			}

			// Update the category array
			_availableCategories = categoryNames.ToArray();

			// Order the templates based on there title
			_availableTemplates = filteredTemplates
				.OrderBy(w => w.Title)
				.ToArray();
		}

		/// <summary>
		/// Registers all our client-side scripts on the page
		/// </summary>
		protected void RegisterClientScripts()
		{
			StringBuilder scriptString = new StringBuilder();

			scriptString.AppendLine("function ShowWebTemplates(categoryId, categoryName)");
			scriptString.AppendLine("{");

			// The category count is fixed into the script at render time and must match the number
			// of Category_ and Templates_ elements.
			scriptString.AppendFormat("\t\tfor(i=0; i < {0}; i++)", _availableCategories.Length);
			scriptString.AppendLine("\t\t\t{");
			scriptString.AppendLine("\t\t\t\tvar o = document.getElementById('Templates_' + i);");
			scriptString.AppendLine("\t\t\t\tvar c = document.getElementById('Category_' + i);");
			scriptString.AppendLine();

			scriptString.AppendLine("\t\t\t\to.style.display = (i == categoryId) ? 'block' : 'none';");
			scriptString.AppendLine("\t\t\t\tc.className = (i == categoryId) ? 'ms-templatepickerselected' : 'ms-templatepickerunselected';");
																					  
			scriptString.AppendLine("\t\t\t}");
			scriptString.AppendLine("\t\t\tvar s = document.getElementById('Templates_' + categoryId);");
			// This relies on every select having an option, which the category filtering
			// guarantees.
			scriptString.AppendLine("\t\t\ts.options[0].selected = true;");
			scriptString.AppendLine("\t\t\tvar sc = document.getElementById('SelectedCategory');");
			scriptString.AppendLine("\t\t\tsc.value = categoryName;");
			scriptString.AppendLine("\t\t\tOnWebTemplateChange(s);");

			scriptString.AppendLine("}");

			scriptString.AppendLine("function OnWebTemplateChange(obj)");
			scriptString.AppendLine("{");
			scriptString.AppendLine("\t\tvar d = document.getElementById('WebTemplateDescription');");
			scriptString.AppendLine("\t\tvar st = document.getElementById('SelectedTemplate');");
			// Descriptions are keyed by template name, which is also each option's value.
			scriptString.AppendLine("\t\td.innerHTML = descriptions[obj.value];");
			scriptString.AppendLine("\t\tst.value = obj.value;");

			scriptString.AppendLine("}");

			scriptString.AppendLine("function SetInitialSelection(categoryId,categoryName,templateId)");
			scriptString.AppendLine("{");
			scriptString.AppendLine("\t\tShowWebTemplates(categoryId, categoryName);");
			// An empty template id keeps the first option chosen by ShowWebTemplates.
			scriptString.AppendLine("\t\tif(templateId != '')");
			scriptString.AppendLine("\t\t{");
			scriptString.AppendLine("\t\tvar s = document.getElementById('Templates_' + categoryId);");
			scriptString.AppendLine("\t\ts.value = templateId;");
			scriptString.AppendLine("\t\t}");
			scriptString.AppendLine("}");


			scriptString.AppendLine("var descriptions = [];");
			foreach (SPWebTemplate template in _availableTemplates)
			{
				scriptString.AppendFormat("descriptions['{0}'] = '{1}';", SPHttpUtility.EcmaScriptStringLiteralEncode(template.Name), SPHttpUtility.EcmaScriptStringLiteralEncode(template.Description));
			}

			Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "WebTemplatePicker", scriptString.ToString(), true);

			//	We need to register the two hidden textboxes which contain the current form-state
			Page.ClientScript.RegisterHiddenField("SelectedCategory", SelectedCategory);
			Page.ClientScript.RegisterHiddenField("SelectedTemplate", SelectedTemplate);

			if (string.IsNullOrEmpty(SelectedCategory) == false)
			{
				// A posted category that is absent from the current list, for example after a
				// language change, opens the first tab.
				int selectedCategoryId = 0;

				//	Get the category-position
				for (int i = 0; i < _availableCategories.Length; i++)
				{
					if (_availableCategories[i] == SelectedCategory)
					{
						selectedCategoryId = i;
						break;
					}
				}

				// Runs as a startup script so the selects exist before it does. A null template
				// becomes '' to match the JavaScript check.
				Page.ClientScript.RegisterStartupScript(this.GetType(), "WebTemplatePickerStartup", string.Format("SetInitialSelection('{0}','{1}','{2}');", selectedCategoryId, SPHttpUtility.EcmaScriptStringLiteralEncode(SelectedCategory), SPHttpUtility.EcmaScriptStringLiteralEncode(SelectedTemplate ?? string.Empty)), true);
			}
		}
	}
}
