// Stand-in for the Silverlight runtime (System.Windows) and its XAML parser: only the members that the
// application calls, run in a console by the plug-in host in Program.cs.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace System.Windows;

public class StartupEventArgs : EventArgs { }

public class RoutedEventArgs : EventArgs { }

public class ApplicationUnhandledExceptionEventArgs : EventArgs
{
    public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject) => this.ExceptionObject = exceptionObject;

    public Exception ExceptionObject { get; }

    public bool Handled { get; set; }
}

public class Application
{
    public Application() => Current = this;

    public static Application Current { get; private set; }

    public FrameworkElement RootVisual { get; set; }

    /// <summary>The address the application was loaded from.</summary>
    internal Uri Source { get; set; }

    public event EventHandler<StartupEventArgs> Startup;

    public event EventHandler Exit;

    public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

    internal void Start() => this.Startup?.Invoke(this, new StartupEventArgs());

    internal void End() => this.Exit?.Invoke(this, EventArgs.Empty);

    /// <summary>Runs plug-in work; an exception that escapes it is raised as UnhandledException.</summary>
    internal void Run(Action work)
    {
        try
        {
            work();
        }
        catch (Exception e)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(e);
            this.UnhandledException?.Invoke(this, args);
            if (!args.Handled)
            {
                throw;
            }
        }
    }

    /// <summary>Builds onto the component the elements that the embedded .xaml declares.</summary>
    public static void LoadComponent(object component, Uri resourceLocator)
    {
        var parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
        using var stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]);
        var bindings = new List<Action>();
        Build(XElement.Load(stream), component, component, (component as FrameworkElement)?.Names ?? new(), bindings);
        bindings.ForEach(binding => binding());
    }

    private static object Build(XElement element, object target, object root, Dictionary<string, object> names, List<Action> bindings)
    {
        target ??= Activator.CreateInstance(TypeOf(element.Name));
        var type = target.GetType();
        var xName = XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml");
        (target as ISupportInitialize)?.BeginInit();
        foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && (a.Name.Namespace == XNamespace.None || a.Name == xName)))
        {
            var property = type.GetProperty(attribute.Name.LocalName);
            var binding = Regex.Match(attribute.Value, @"^\{Binding (\w+), ElementName=(\w+)\}$");
            if (attribute.Name == xName)
            {
                names[attribute.Value] = target;
            }
            else if (type.GetEvent(attribute.Name.LocalName) is EventInfo handled)
            {
                handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, root, attribute.Value));
            }
            else if (binding.Success)
            {
                // Unlike a Silverlight binding, which keeps the target in step with its source,
                // this copies the source property's value once. The copy runs after the whole tree
                // is built, so ElementName may name an element declared later.
                bindings.Add(() =>
                {
                    var source = names[binding.Groups[2].Value];
                    property.SetValue(target, source.GetType().GetProperty(binding.Groups[1].Value).GetValue(source));
                });
            }
            else
            {
                // Layout-only attributes such as HorizontalAlignment and Grid.Row are not modelled.
                property?.SetValue(target, Convert.ChangeType(attribute.Value, property.PropertyType));
            }
        }

        foreach (var child in element.Elements())
        {
            var propertyName = child.Name.LocalName.Split('.');
            if (propertyName.Length == 2)
            {
                type.GetProperty(propertyName[1])?.SetValue(target, Build(child.Elements().Single(), null, root, names, bindings));
            }
            else if (type.GetProperty("Children")?.GetValue(target) is IList children)
            {
                children.Add(Build(child, null, root, names, bindings));
            }
            else
            {
                type.GetProperty("Content").SetValue(target, Build(child, null, root, names, bindings));
            }
        }

        (target as ISupportInitialize)?.EndInit();
        return target;
    }

    private static Type TypeOf(XName name)
    {
        var clrNamespace = name.NamespaceName switch
        {
            "http://schemas.microsoft.com/winfx/2006/xaml/presentation" => "System.Windows.Controls",
            "http://schemas.telerik.com/2008/xaml/presentation" => "Telerik.Windows.Controls",
            var mapped => mapped.Substring("clr-namespace:".Length).Split(';')[0],
        };
        return typeof(Application).Assembly.GetType(clrNamespace + "." + name.LocalName, true);
    }
}

public class Deployment
{
    public static Deployment Current { get; } = new Deployment();

    public Dispatcher Dispatcher { get; } = new Dispatcher();
}

public class Dispatcher
{
    private readonly Queue<Action> queue = new Queue<Action>();

    /// <summary>
    /// BeginInvoke only queues. In Silverlight the UI thread runs the work by itself; here nothing
    /// runs until the host calls Run after an input line.
    /// </summary>
    public void BeginInvoke(Action work) => this.queue.Enqueue(work);

    /// <summary>Runs the queued work, and what that work queues, in order.</summary>
    internal void Run()
    {
        while (this.queue.TryDequeue(out var work))
        {
            work();
        }
    }
}

public class FrameworkElement
{
    internal Dictionary<string, object> Names { get; } = new Dictionary<string, object>();

    public object FindName(string name) => this.Names.GetValueOrDefault(name);
}

public static class MessageBox
{
    /// <summary>
    /// Writes the text to standard output instead of showing a modal dialog, so Show returns at
    /// once.
    /// </summary>
    public static void Show(string messageBoxText) => Console.WriteLine(messageBoxText);
}
