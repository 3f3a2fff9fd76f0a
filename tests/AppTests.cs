/*
 * Runs the whole program in-process and checks what it leaves behind. Start redirects the console,
 * starts the in-memory service on a free local port and runs the browser host over the given input
 * lines. Browse returns only at the end of that input, so each test can inspect the printed text,
 * the page's grid and data source, and what the service holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.AspNetCore.Builder;
using SilverlightApplication1;
using SilverlightApplication1.Web;
using SilverlightApplication1.Web.Models;
using SilverlightApplication1.Web.Services;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using Xunit;

// One class: the tests share the console and Application.Current, so they run one at a time.
public class AppTests
{
    /// <summary>
    /// There is no trailing slash: Held appends "/GetCategories", and DomainService1 takes this
    /// address as its base.
    /// </summary>
    private const string Address = "/SilverlightApplication1-Web-Services-DomainService1.svc";
    private readonly StringWriter output = new StringWriter();
    private readonly StringWriter error = new StringWriter();

    [Fact]
    public void StartShowsTheSeedCategoriesInTheGrid()
    {
        using var service = Start("");
        var grid = (RadGridView)Page().FindName("radGridView");
        // With no SeedFile argument the default seed file is read, so its three names are expected
        // in this order.
        Assert.Equal(new[] { "Beverages", "Condiments", "Confections" }, grid.ItemsSource.OfType<Category>().Select(c => c.CategoryName));
        Assert.Contains("[Add Category]", this.output.ToString());
    }

    [Fact]
    public void AddCategorySubmitsTheNextCategoryAndShowsTheMessageOnce()
    {
        using var service = Start("Add Category\n");
        Assert.Single(Regex.Matches(this.output.ToString(), "SubmittedChanges!"));
        // Show prints each property value joined by " | ". The new row comes after the three seed
        // categories with ID 4.
        Assert.Contains("4 | Category 4 | Category Description 4 | ", this.output.ToString());
        // The service serializes with web defaults, so property names are camelCase.
        Assert.Contains("\"categoryName\":\"Category 4\"", Held(service));
    }

    [Fact]
    public void SubmitCallbackRunsOnceAfterTheServiceHasAnswered()
    {
        using var service = Start("");
        var dds = Dds();
        Categories(dds).Add(new Category { CategoryID = 9, CategoryName = "Nine" });
        var answers = new List<string>();
        // The callback reads the service's state, so a single answer containing Nine shows that it
        // ran once and only after the insert was stored.
        dds.SubmitChangesWithCallback((sender, args) => answers.Add(Held(service)));
        dds.SubmitChanges();
        Assert.Contains("Nine", Assert.Single(answers));
    }

    [Fact]
    public void EntityRulesRefuseBadNamesChangedKeysAndHeldIdentities()
    {
        Assert.Throws<ValidationException>(() => new Category { CategoryName = "" });
        Assert.Throws<ValidationException>(() => new Category { CategoryName = "Sixteen letters!" });
        using var service = Start("");
        var dds = Dds();
        Assert.Throws<ValidationException>(() => dds.DataView.OfType<Category>().First().CategoryID = 99);
        Assert.Throws<InvalidOperationException>(() => Categories(dds).Add(new Category { CategoryID = 1, CategoryName = "One" }));
    }

    [Fact]
    public void SubmitOfAnInsertTheServiceRefusesCarriesItsErrorAndStaysPending()
    {
        using var service = Start("");
        // A second client inserts ID 4 first, and its callback asserts no error, so the later
        // insert of 4 is refused with status 409.
        var other = new DomainService1(new Uri(service.Urls.First() + Address));
        other.Categories.Add(new Category { CategoryID = 4, CategoryName = "Other" });
        other.SubmitChanges(Assert.Null);
        var dds = Dds();
        Categories(dds).Add(new Category { CategoryID = 4, CategoryName = "Mine" });
        var errors = new List<Exception>();
        dds.SubmittedChanges += (sender, args) => errors.Add(args.Error);
        dds.SubmitChanges();
        // The refused insert stays pending, so the second submit sends it again and gets the same
        // error.
        dds.SubmitChanges();
        Assert.All(errors, e => Assert.Equal("Category 4 already exists.", e.Message));
        Assert.Equal(2, errors.Count);
        Assert.DoesNotContain("Mine", Held(service));
    }

    [Fact]
    public void AnErrorInAClickIsReportedToThePageAndInputGoesOn()
    {
        // An empty seed makes the click fail. The error reaches the page on standard error and is
        // counted once per click. The three button lines are the first Show plus one per input
        // line, so input went on after each error.
        var seed = Path.GetTempFileName();
        File.WriteAllText(seed, "[]");
        using var service = Start("Add Category\nAdd Category\n", "--SeedFile", seed);
        Assert.Equal(2, Regex.Matches(this.error.ToString(), "Unhandled Error in Silverlight Application Sequence contains no elements").Count);
        Assert.Equal(3, Regex.Matches(this.output.ToString(), @"\[Add Category\]").Count);
    }

    /// <summary>
    /// Application.Current is the last application constructed, so these helpers read the page of
    /// the most recent Start.
    /// </summary>
    private static MainPage Page() => (MainPage)Application.Current.RootVisual;

    private static RadDomainDataSource Dds() => (RadDomainDataSource)Page().FindName("dds");

    /// <summary>
    /// Unwraps DataView to its view and then to the entity set, so a test can add entities
    /// directly.
    /// </summary>
    private static ICollection<Category> Categories(RadDomainDataSource dds) =>
        (ICollection<Category>)((QueryableDomainServiceCollectionView<Category>)dds.DataView.SourceCollection).SourceCollection;

    private static string Held(WebApplication service) =>
        new HttpClient().GetStringAsync(service.Urls.First() + Address + "/GetCategories").Result;

    private WebApplication Start(string input, params string[] args)
    {
        // The console must be redirected before Browse, which reads the input and prints the page.
        // Port 0 picks a free port; service.Urls gives the bound address.
        Console.SetIn(new StringReader(input));
        Console.SetOut(this.output);
        Console.SetError(this.error);
        var service = Program.Service(new[] { "--urls", "http://127.0.0.1:0" }.Concat(args).ToArray());
        Program.Browse(new Uri(service.Urls.First()));
        return service;
    }
}
