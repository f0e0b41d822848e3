/*
 * List helpers that grant a principal one role on a list and copy a site column from the parent
 * web's available fields into the list.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using System.Linq;
using Microsoft.SharePoint.Administration;
using Prirolin.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace Prirolin.SharePoint
{
    public static class SPListExtensions
    {
        static public void SetPermission(this SPList list, SPPrincipal principal, SPRoleType role)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            if (principal == null)
            {
                throw new ArgumentNullException("principal");
            }

            if (list.HasUniqueRoleAssignments == false)
            {
                // Passing false copies none of the inherited assignments, so the first call leaves
                // the list without the parent web's permissions before the new assignment is
                // added.
                list.BreakRoleInheritance(false);
            }

            SPRoleAssignment permission = new SPRoleAssignment(principal);
            // The role definition comes from the parent web, so the role type must be defined
            // there.
            SPRoleDefinition type = list.ParentWeb.RoleDefinitions.GetByType(role);
            permission.RoleDefinitionBindings.Add(type);

            list.RoleAssignments.Add(permission);


        }

        static public void AddField(this SPList list, Guid id, SPAddFieldOptions options)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            SPFieldCollection listFields = list.Fields;
            SPFieldCollection availableFields = list.ParentWeb.AvailableFields;
            bool addToView = (options & SPAddFieldOptions.AddFieldToDefaultView) > 0;

            // Nothing happens when the list already has the field or the web has no field with
            // this id.
            if (listFields.Contains(id) == false && availableFields.Contains(id))
            {
                SPField field = availableFields[id];
                list.Fields.AddFieldAsXml(field.SchemaXmlWithResourceTokens, addToView, options);
            }
        }
    }

}
