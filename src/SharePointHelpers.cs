/*
 * Builds HTML snippets for status captions, and opens SharePoint objects for the site collection
 * whose URL is in the SharePointSite app setting. SetText combines SetDecoratedText and
 * SetColoredText to put a bold, colored caption before a message. GetWeb, GetRootWeb and
 * GetAllWebs each open a new SPSite through NewSite with unsafe updates enabled, and they leave
 * disposal to the caller. ConvertFromCamelCase splits joined words by case.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Configuration;
using System.Text;

namespace Catalyst.SharePoint.Utilities
{
    public class SharePointHelpers
    {
        public enum CaptionType
        {
            None,
            Error,
            Warning,
            Note,
            Success
        }

        public enum DecorationType
        {
            None,
            Bold,
            Underline,
            Italics
        }

        /// <summary>
        /// Error and Warning add a red bold caption, Success adds a green bold one ending in '!',
        /// Note bolds the whole text, and None returns the text unchanged. For example, Success
        /// with 'Saved' gives the bold word 'Success!' in green, then a space, then 'Saved'. The
        /// message text is inserted without HTML encoding.
        /// </summary>
        public static string SetText(string text, CaptionType caption)
        {
            switch (caption)
            {
                case CaptionType.Error:
                    return SetColoredText( SetDecoratedText(caption.ToString(), DecorationType.Bold), "Red") + " " + text;
                case CaptionType.None:
                    return text;
                case CaptionType.Note:
                    return SetDecoratedText(text, DecorationType.Bold);
                case CaptionType.Warning:
                    return SetColoredText( SetDecoratedText(caption.ToString(), DecorationType.Bold), "Red") + " " + text;
                case CaptionType.Success:
                    return SetColoredText( SetDecoratedText(caption.ToString() + "!", DecorationType.Bold), "Green") + " " + text;
                default:
                    return text;
            }
        }

        public static string SetDecoratedText(string text, DecorationType decoration)
        {
            switch (decoration)
            {
                case DecorationType.Bold:
                    return string.Format("<b>{0}</b>", text);
                case DecorationType.Italics:
                    return string.Format("<i>{0}</i>", text);
                case DecorationType.None:
                    return text;
                case DecorationType.Underline:
                    return string.Format("<u>{0}</u>", text);
                default:
                    return text;
            }
        }

        /// <summary>
        /// The color goes unchanged into a single-quoted attribute of a font element.
        /// </summary>
        public static string SetColoredText(string text, string color)
        {
            return string.Format("<font color='{0}'>{1}</font>", color, text);
        }

        public static SPSite NewSite()
        {

            // Each call opens a new site collection from the configured URL. AllowUnsafeUpdates
            // lets writes through this object skip the form digest check on GET requests.
            SPSite spSite = new SPSite(ConfigurationManager.AppSettings["SharePointSite"]);

            // The caller owns the site and disposes it.
            spSite.AllowUnsafeUpdates = true;
            return spSite;
        }

        public static SPWeb GetWeb(Guid webID)
        {
            SPSite spSite = NewSite();

            try
            {
                // Any failure opening the web, such as an unknown id, makes this method return
                // null. The caller owns the returned web and its site.
                SPWeb spWeb = spSite.OpenWeb(webID);

                spWeb.AllowUnsafeUpdates = true;
                return spWeb;
            }
            catch (Exception) { spSite.Dispose(); return null; }
        }

        public static SPWeb GetRootWeb()
        {
            SPSite newSite = NewSite();

            SPWeb web = newSite.RootWeb;

            // The root web belongs to its site, which the caller owns and disposes.
            web.AllowUnsafeUpdates = true;
            return web;
        }

        public static SPWebCollection GetAllWebs()
        {
            SPSite spSite = NewSite();

            // The webs belong to their site, which the caller owns and disposes.
            return spSite.AllWebs;
        }

        /// <summary>
        /// Puts a space before each uppercase letter that follows a lowercase one and uppercases
        /// the first character. So 'itemCount' becomes 'Item Count' and 'fileURL' becomes 'File
        /// URL', while a leading run of capitals such as 'XMLFile' stays 'XMLFile'.
        /// </summary>
        public static string ConvertFromCamelCase(string text)
        {
            StringBuilder temp = new StringBuilder();

            // The uppercase placeholder means the first character never gets a space before it.
            char previousChar = 'X';
            foreach (char c in text)
            {
                if (Char.IsUpper(c) && Char.IsLower(previousChar))
                    temp.Append(" ");

                previousChar = c;

                // temp is empty only for the first character, since no space can come before it,
                // so only that character is uppercased. Empty input returns an empty string.
                if (temp.Length.Equals(0))
                    temp.Append(Char.ToUpper(c));
                else
                    temp.Append(c);
            }

            return temp.ToString();
        }
    }
}
