// Stand-in for the web project that serves DomainService1 (ASP.NET Core on this machine, categories held
// in memory from a seed data file) and for the browser plug-in that loads the application and shows its
// page in the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel.DomainServices.Client;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using SilverlightApplication1.Web.Models;

namespace SilverlightApplication1.Web;

public static class Program
{
    public static void Main(string[] args)
    {
        using var service = Service(args);
        Browse(new Uri(service.Urls.First()));
    }

    /// <summary>
    /// Starts the service at the address that --urls or ASPNETCORE_URLS sets, with the categories
    /// of the file that the SeedFile setting names (Categories.json beside the program by default).
    /// </summary>
    public static WebApplication Service(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        var app = builder.Build();
        var seedFile = app.Configuration["SeedFile"] ?? Path.Combine(AppContext.BaseDirectory, "Categories.json");
        var categories = JsonSerializer.Deserialize<List<Category>>(File.ReadAllText(seedFile), JsonSerializerOptions.Web);
        const string Address = "/SilverlightApplication1-Web-Services-DomainService1.svc/";
        app.MapGet(Address + "GetCategories", () => new QueryResult<Category> { RootResults = categories });

        // The change set is applied whole or not at all; an insert of a held CategoryID is refused.
        app.MapPost(Address + "SubmitChanges", (List<ChangeSetEntry> changeSet) =>
        {
            var next = categories.ToList();
            foreach (var entry in changeSet)
            {
                var category = ((JsonElement)entry.Entity).Deserialize<Category>(JsonSerializerOptions.Web);
                var index = next.FindIndex(c => c.CategoryID == category.CategoryID);
                if (entry.Operation == EntityState.New && index >= 0)
                {
                    var fault = new DomainServiceFault { ErrorMessage = "Category " + category.CategoryID + " already exists." };
                    return Results.Json(fault, statusCode: StatusCodes.Status409Conflict);
                }

                if (entry.Operation == EntityState.Deleted)
                {
                    next.RemoveAt(index);
                }
                else if (index >= 0)
                {
                    next[index] = category;
                }
                else
                {
                    next.Add(category);
                }
            }

            categories = next;
            return Results.Json(changeSet);
        });
        app.Start();
        return app;
    }

    /// <summary>
    /// Loads the application from the source address and shows its page; each line of input that
    /// equals a button's content clicks it. End of input exits the application.
    /// </summary>
    public static void Browse(Uri source)
    {
        var app = new App { Source = source };
        app.Run(app.Start);
        Show(app.RootVisual);
        for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            foreach (var button in Elements(app.RootVisual).OfType<Button>().Where(b => Equals(b.Content, line)).ToList())
            {
                app.Run(button.OnClick);
            }

            app.Run(Deployment.Current.Dispatcher.Run);
            Show(app.RootVisual);
        }

        app.End();
    }

    /// <summary>Shows each button by its content and each grid row by the values of its columns.</summary>
    private static void Show(FrameworkElement page)
    {
        foreach (var element in Elements(page))
        {
            if (element is Button button)
            {
                Console.WriteLine("[" + button.Content + "]");
            }

            if (element is Telerik.Windows.Controls.RadGridView grid)
            {
                foreach (var row in grid.ItemsSource ?? Array.Empty<object>())
                {
                    Console.WriteLine(string.Join(" | ", row.GetType().GetProperties().Select(p => p.GetValue(row))));
                }
            }
        }
    }

    private static IEnumerable<object> Elements(object element)
    {
        return new[] { element }.Concat(element switch
        {
            UserControl control => Elements(control.Content),
            Grid grid => grid.Children.SelectMany(Elements),
            _ => Enumerable.Empty<object>(),
        });
    }
}
