/*
 * Hosts a Silverlight discussion viewer beside a message area on a SharePoint page.
 * CreateChildControls looks up the ID of the configured discussion list in the current web. It
 * then emits one literal HTML table: the left cell holds the Silverlight host div and an inline
 * createSL call that passes the list ID and the message control name as init parameters, and the
 * right cell holds the empty message div. OnPreRender registers the two script includes the page
 * needs. A failure during load or child creation sets a shared error flag and replaces the output
 * with the encoded exception message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;
using System.ComponentModel;

namespace DORMERIA.Sharepoint.Webparts.SLDiscussion
{
    [Guid("51826736-cf6f-4bb8-bedb-fdf5f6ff1faa")]
    public class SLDiscussion : Microsoft.SharePoint.WebPartPages.WebPart
    {
        #region Constructors

        public SLDiscussion()
        {
            // WebPartExportMode.All lets every property be exported, including ones marked
            // sensitive, not only the non-sensitive ones.
            ExportMode = WebPartExportMode.All;
        }

        #endregion

        #region WebPart Properties
        /// <summary>
        /// The Name of the Discussion List, In most cases this will default to "Team Discussion"
        /// </summary>
        [Personalizable(PersonalizationScope.Shared), Category("Discussion Preoperties")]
        [WebBrowsable(true)]
        [WebDisplayName("Discussion List Name")]
        [WebDescription("The Name of the Sharepoint Disscussion List")]
        public string DiscussionListName
        {
            get
            {
                // The default is applied lazily and only for null, so an empty string set by an
                // editor is kept as is, while setting null brings back "Team Discussion".
                if (discussionListName == null)
                {
                    discussionListName = "Team Discussion";
                }
                return discussionListName;
            }
            set { discussionListName = value; }
        }

        /// <summary>
        /// The Name of the silverlight Control
        /// </summary>
        [Personalizable(PersonalizationScope.Shared), Category("Discussion Preoperties"),
         DefaultValue("slhost")]
        [WebBrowsable(true)]
        [WebDisplayName("Silverlight Control Name")]
        [WebDescription("The Name of the Silverlight control")]
        public string SLControlName
        {
            // Reads and writes the SLName field, which starts as "slhost" to agree with the
            // DefaultValue attribute.
            get { return SLName; }
            set { SLName = value; }
        }

        /// <summary>
        /// The height of the top threads window in pixels.
        /// </summary>
        [WebBrowsable(true)]
        [WebDisplayName("Tree Height")]
        [WebDescription("The Height of the treeview section")]
        [DefaultValue(600)]
        [Personalizable(PersonalizationScope.Shared), Category("Discussion Preoperties")]
        public string ThreadHeight { get; set; }
        /// <summary>
        /// The width of the top threads window in pixels.
        /// </summary>
                [Personalizable(PersonalizationScope.Shared), Category("Discussion Preoperties"),
         DefaultValue(600)]
        [WebBrowsable(true)]
        [WebDisplayName("Tree Width")]
        [WebDescription("The Width of the treeview section")]
        public string ThreadWidth { get; set; }
        /// <summary>
        /// The Name of the control in which the messages are shown
        /// </summary>
        [Personalizable(PersonalizationScope.Shared), Category("Discussion Preoperties"),
         DefaultValue("msgdiv")]
        [WebBrowsable(true)]
        [WebDisplayName("Message Control Name")]
        [WebDescription("The Name of the MessageControl")]
        public string MessageControlName { get; set; } = "msgdiv";
        /// <summary>
        /// The height of the message area window in pixels
        /// </summary>
        [Personalizable(PersonalizationScope.Shared), Category("Discussion Preoperties"),
         DefaultValue(600)]
        [WebBrowsable(true)]
        [WebDisplayName("Message Height")]
        [WebDescription("The Height of the Message section")]
        public string MessageHeight { get; set; }
        [Personalizable(PersonalizationScope.Shared), Category("Discussion Preoperties"),
         DefaultValue(600)]
        [WebBrowsable(true)]
        [WebDisplayName("Message Width")]
        [WebDescription("The Width of the Message section")]
        public string MessageWidth { get; set; }

        #endregion

        #region Private Variables

        /// <summary>
        /// Shared by OnLoad, CreateChildControls and HandleException; once HandleException sets it,
        /// it is never reset, so this instance builds no further controls.
        /// </summary>
        private bool _error = false;
        private string discussionListName = null;
        private string SLName = "slhost";

        #endregion

        #region Event Handlers

        #region On Load

        protected override void OnLoad(EventArgs e)
        {
            if (!_error)
            {
                try
                {
                    base.OnLoad(e);
                    // Forces CreateChildControls to run during load, so the list lookup and markup
                    // are built before PreRender.
                    EnsureChildControls();
                }

                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        #endregion

        #region On PreRender

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);


            // Each include is checked by key, so several instances of this web part on one page
            // add each script only once; the two are registered in this order.
            ClientScriptManager cs = Page.ClientScript;
            bool scriptRegistered = cs.IsClientScriptIncludeRegistered("sl_javascript");
            if (!scriptRegistered)
                cs.RegisterClientScriptInclude("sl_javascript", "/_LAYOUTS/SL3/Silverlight.js");

            scriptRegistered = cs.IsClientScriptIncludeRegistered("spsl_javascript");
            if (!scriptRegistered)
                cs.RegisterClientScriptInclude("spsl_javascript", "/_LAYOUTS/SL3/SpSilverlight.js");
        }

        #endregion

        #region Create Child Controls

        protected override void CreateChildControls()
        {
            if (!_error)
            {
                try
                {
                    base.CreateChildControls();
                    // GetLIstIDForName returns null when no list title matches, so ToString then
                    // throws; the catch below turns that into the displayed error message.
                    string listID = GetLIstIDForName(this.DiscussionListName).ToString();
                    //Code in bits for passing dynamic attribute values to SL Host
                    string html = "<table width='600'><tr width='100%'><td width='50%'><div id=\"{0}\" style=\"width:auto; height:auto\"></div><script type=\"text/javascript\">createSL('{3}', null, null, '/_layouts/SLDiscussion/DORMERIA.Silverlight.SPDiscussion.xap', 'listid={1},messagecontrolname={4}');</script></td><td  width='50%' valign='top'><div id=\"{2}\" style=\"width:auto; height:auto;\"></div></td></tr></table>";
                    // The argument order must match the placeholders: {0} and {2} go into HTML id
                    // attributes and are attribute-encoded, while {1}, {3} and {4} sit inside
                    // single-quoted JavaScript strings and are script-escaped.
                    string htm = string.Format(html,
                        HttpUtility.HtmlAttributeEncode(SLControlName),
                        EncodeScriptString(listID),
                        HttpUtility.HtmlAttributeEncode(MessageControlName),
                        EncodeScriptString(SLControlName),
                        EncodeScriptString(MessageControlName));
                    // The whole table is one literal, so HandleException's Controls.Clear removes
                    // it entirely.
                    LiteralControl lit = new LiteralControl(htm);
                    Controls.Add(lit);
                }

                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// This Method iterates through the collection of lists to determine the List ID for the supplied list name
        /// </summary>
        private string GetLIstIDForName(string DiscussionListName)
        {
            // A linear scan of the current web's lists that uses an exact, case-sensitive title
            // comparison; the first match wins.
            SPListCollection lsts = SPContext.Current.Web.Lists;
            foreach (SPList lst in lsts)
            {
                if (lst.Title == DiscussionListName)
                    return lst.ID.ToString();
            }
            return null;
        }

        /// <summary>
        /// Handles exception - Currently just dumps to screen
        /// </summary>
        /// <param name="ex">The Exception</param>
        private void HandleException(Exception ex)
        {
            // Clearing first drops any partly built markup, so only the message is rendered.
            _error = true;
            Controls.Clear();
            Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(ex.Message)));
        }

        private static string EncodeScriptString(string value)
        {
            // Null or empty input comes back unchanged, and string.Format renders a null argument
            // as an empty string.
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == ' ' || c == '.')
                    sb.Append(c);
                else
                    sb.AppendFormat("\\u{0:x4}", (int)c);
            }
            return sb.ToString();
        }

        #endregion
    }
}
