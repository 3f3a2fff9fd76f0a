// Stand-ins for WCF's WebGetAttribute and RIA Services' WebContextBase: only the members that are called.
namespace System.ServiceModel.Web
{
    public sealed class WebGetAttribute : Attribute { }
}

namespace System.ServiceModel.DomainServices.Client.ApplicationServices
{
    public abstract class WebContextBase
    {
        private static WebContextBase current;

        protected WebContextBase() => current = this;

        /// <summary>The last one constructed; InvalidOperationException before any is.</summary>
        public static WebContextBase Current => current ?? throw new InvalidOperationException("No WebContext has been created.");
    }
}
