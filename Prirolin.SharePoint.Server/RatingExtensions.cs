/*
 * Adds the publishing rating fields to a SharePoint list, logging any failure under Provisioning
 * rather than throwing it to the caller.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing;
using Prirolin.SharePoint;

namespace Prirolin.SharePoint.Server
{
    public static class RatingExtensions
    {
        public static void EnableRating(this SPList list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            try
            {
                // Only this field joins the default view; both fields are added to every content
                // type.
                list.AddField(Microsoft.SharePoint.Publishing.FieldId.AverageRatings, SPAddFieldOptions.AddFieldToDefaultView | SPAddFieldOptions.AddFieldInternalNameHint | SPAddFieldOptions.AddToAllContentTypes);
                list.AddField(Microsoft.SharePoint.Publishing.FieldId.RatingsCount, SPAddFieldOptions.AddToAllContentTypes | SPAddFieldOptions.AddFieldInternalNameHint);
            }
            catch (Exception ex)
            {
                // If the second AddField fails, the average field stays added; the exception is
                // only logged.
                Logger.L.AddException(Category.Provisioning, ex);
            }
        }
    }
}
