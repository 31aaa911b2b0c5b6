/*
 * Renders a SharePoint web part that embeds a Silverlight discussion viewer next to an empty
 * message area. OnLoad forces CreateChildControls, which looks up the configured list by title in
 * the current web. It then emits one literal table whose script call passes the list ID and the
 * message area's ID to the Silverlight package. OnPreRender registers the two script includes that
 * page needs. Any exception during load or child creation sets a shared flag, and the part then
 * shows only the encoded error message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;

namespace DORMERIA.Silverlight.SPDiscussion.Web
{
    /// <summary>
    /// Web part whose shared, personalizable properties name the discussion list and the ids of the
    /// two generated divs.
    /// </summary>
    [Guid("08b350f7-a419-49d1-b593-8d16042f92bd")]
    public class SilverlightDiscussion: Microsoft.SharePoint.WebPartPages.WebPart 
    {
        /// <summary>
        /// Set only by HandleException; once true, later OnLoad and CreateChildControls calls on
        /// this instance skip their work so the error text stays the only content.
        /// </summary>
        private bool _error = false;
        string discussionListName = null;

        #region Custom Properties

        [WebDescription("The Name of the Sharepoint Disscussion List")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        [Category("Discussion Preoperties")]
        [WebDisplayName("Discussion List Name")]
        public string DiscussionListName
        {
            // A null backing value is replaced lazily, so assigning null restores "Team
            // Discussion"; an empty string is kept as is.
            get
            {
                if (discussionListName == null)
                {
                    discussionListName = "Team Discussion";
                }
                return discussionListName;
            }
            set
            {
                discussionListName = value;
            }
        }
        string slcontrolname = "slhost";
        [WebDescription("The Name of the Silverlight control")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        [Category("Discussion Preoperties")]
        [WebDisplayName("Silverlight Control Name")]
        [DefaultValue("slhost")]
        public string SLControlName
        {
            get
            {
                return slcontrolname;
            }
            set
            {
                slcontrolname = value;
            }
        }
        string discussionthreadheight;

        [WebDescription("The Height of the treeview section")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        [Category("Discussion Preoperties")]
        [WebDisplayName("Tree Height")]
        [DefaultValue(600)]
        public string ThreadHeight
        {
            get
            {
                return discussionthreadheight;
            }
            set
            {
                discussionthreadheight = value;
            }
        }
        string discussionthreadwidth;

        [WebDescription("The Width of the treeview section")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        [Category("Discussion Preoperties")]
        [WebDisplayName("Tree Width")]
        [DefaultValue(600)]
        public string ThreadWidth
        {
            get
            {
                return discussionthreadwidth;
            }
            set
            {
                discussionthreadwidth = value;
            }
        }
        string messagecontrolname = "msgdiv";

        [WebDescription("The Name of the MessageControl")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        [Category("Discussion Preoperties")]
        [WebDisplayName("Message Control Name")]
        [DefaultValue("msgdiv")]
        public string MessageControlName
        {
            get
            {
                return messagecontrolname;
            }
            set
            {
                messagecontrolname = value;
            }
        }
        string messageheight;
        [WebDescription("The Height of the Message section")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        [Category("Discussion Preoperties")]
        [WebDisplayName("Message Height")]
        [DefaultValue(600)]
        public string MessageHeight
        {
            get
            {
                return messageheight;
            }
            set
            {
                messageheight = value;
            }
        }
        string messagewidth;

        [WebDescription("The Width of the Message section")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        [Category("Discussion Preoperties")]
        [WebDisplayName("Message Width")]
        [DefaultValue(600)]
        public string MessageWidth
        {
            get
            {
                return messagewidth;
            }
            set
            {
                messagewidth = value;
            }
        }
        #endregion

        /// <summary>
        /// Exporting with All includes every property when the part is exported, not only those
        /// marked safe for export.
        /// </summary>
        public SilverlightDiscussion()
        {
            this.ExportMode = WebPartExportMode.All;
        }

        protected override void CreateChildControls()
        {
            if (!_error)
            {
                try
                {
                    base.CreateChildControls();

                    // When no list has that title, the lookup returns null and calling ToString on
                    // it throws, which the catch below turns into the shown error message.
                    string listid = GetLIstIDForName(this.DiscussionListName).ToString();

                    // Placeholders {0} and {3} both carry SLControlName, so the host div and the
                    // createSL call name the same element; {4} and {2} both carry
                    // MessageControlName, so the message div's id matches the value passed to the
                    // Silverlight app.
                    string sHtml = "<table width='3400'><tr width='100%'><td width='50%'><div id=\"{0}\" style=\"width:auto; height:auto\"></div><script type=\"text/javascript\">createSL('{3}', null, null, '/_layouts/SilverlightDiscussion/DORMERIA.Silverlight.SPDiscussion.xap', 'listid={1},messagecontrolname={2}');</script></td><td  width='50%' valign='top'><div id=\"{4}\" style=\"width:auto; height:auto;\"></div></td></tr></table>";
                    // Names placed in HTML attributes are HTML-encoded, and values placed inside
                    // the single-quoted script strings are JS-encoded, each encoding matching
                    // where its text lands.
                    string sHtmlData = string.Format(sHtml,
                        HttpUtility.HtmlEncode(this.SLControlName),
                        JsEncode(listid),
                        JsEncode(this.MessageControlName),
                        JsEncode(this.SLControlName),
                        HttpUtility.HtmlEncode(this.MessageControlName));
                    this.Controls.Add(new LiteralControl(sHtmlData));
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        private static string JsEncode(string value)
        {
            if (value == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '-' || c == '.')
                    sb.Append(c);
                else
                    sb.AppendFormat("\\u{0:x4}", (int)c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Scans the current web's lists in order and returns the ID of the first whose title
        /// equals the argument exactly (ordinal, case-sensitive), or null if none does.
        /// </summary>
        private string  GetLIstIDForName(string DiscussionListName)
        {
            //
            //We Get the List Collection Of the Current Site
            SPListCollection allListsinCollection = SPContext.Current.Web.Lists;

            //
            //Loop through the List Collection
            foreach (SPList alist in allListsinCollection)
            {
                if (alist.Title == DiscussionListName)
                    return alist.ID.ToString();
            }
            return null;
        }
        protected override void OnLoad(EventArgs e)
        {
            if (!_error)
            {
                try
                {
                    base.OnLoad(e);

                    // Building the child controls here puts the markup in place before rendering,
                    // and any lookup failure is caught by the same handler.
                    EnsureChildControls();
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Check to see if the Silverlight JavaScript is included
            ClientScriptManager cs = Page.ClientScript;

            // Checking the key first means several instances of this part on one page add each
            // include only once.
            if (!cs.IsClientScriptIncludeRegistered("sl_javascript"))
                // Add the Silverlight JavaScript to the client resources.
                cs.RegisterClientScriptInclude("sl_javascript",
                              "/_LAYOUTS/SL3/Silverlight.js");

            if (!cs.IsClientScriptIncludeRegistered("spsl_javascript"))
                cs.RegisterClientScriptInclude("spsl_javascript",
                    "/_LAYOUTS/SL3/SpSilverlight.js");

        }
        /// <summary>
        /// Discards any partly built controls and shows just the HTML-encoded exception message.
        /// </summary>
        private void HandleException(Exception ex)
        {
            _error = true;
            this.Controls.Clear();
            this.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(ex.Message)));
        }
    }
}
