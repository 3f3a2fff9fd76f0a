// Stand-in for Silverlight's controls (System.Windows.Controls) and hosting page (System.Windows.Browser):
// only the members that the application calls.
using System.Collections.Generic;

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Grid : FrameworkElement
    {
        public List<object> Children { get; } = new List<object>();
    }

    public class Button : FrameworkElement
    {
        public object Content { get; set; }

        public event EventHandler<RoutedEventArgs> Click;

        internal void OnClick() => this.Click?.Invoke(this, new RoutedEventArgs());
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    /// <summary>The hosting page's window: the scripts it is given are shown on standard error.</summary>
    public class HtmlWindow
    {
        public void Eval(string code) => Console.Error.WriteLine(code);
    }
}

// App.xaml.cs imports these namespaces; nothing in them is called.
namespace System.Windows.Ink { }

namespace System.Windows.Media.Animation { }
