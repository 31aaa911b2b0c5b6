// Stand-in for SharePoint's web part base class and web controls (SharePoint can't be had here),
// on System.Web's own WebPart.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebPartPages
{
    public class WebPart : System.Web.UI.WebControls.WebParts.WebPart
    {
        private ContentDirection direction;

        /// <summary>Mono's getter throws NotImplementedException; ASP.NET's keeps what is set.</summary>
        public override ContentDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        /// <summary>
        /// Mono's Part keeps a collection of its own that is never rendered; ASP.NET's part
        /// renders what is added to its Controls.
        /// </summary>
        public override ControlCollection Controls
        {
            get { return ((Control)this).Controls; }
        }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    public class SPControl : Control
    {
    }
}
