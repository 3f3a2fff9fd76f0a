using System.ComponentModel.DataAnnotations;
using System.ServiceModel.DomainServices.Client;
using System.ServiceModel.DomainServices.Client.ApplicationServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;

namespace SilverlightApplication1
{
    /// <summary>
    /// Provides client-side context for sharing data and services between view model objects and
    /// pages during presentation mode.
    /// </summary>
    public sealed class WebContext : WebContextBase
    {
        /// <summary>
        /// Creates an instance of WebContext.
        /// </summary>
        public WebContext()
            : base()
        {
        }

        /// <summary>
        /// Gets the <see cref="WebContextBase.Current"/> instance of the <see cref="WebContext"/>.
        /// </summary>
        new public static WebContext Current
        {
            // The cast throws if the current context was created as a different WebContextBase
            // type.
            get
            {
                return (WebContext)WebContextBase.Current;
            }
        }
    }
}
