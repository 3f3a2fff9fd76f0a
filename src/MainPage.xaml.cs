/*
 * When the button is clicked, adds a new Category to the page's data source and submits it, then
 * shows a message once the submit has been answered.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SilverlightApplication1.Web.Models;
using System.Linq;

namespace SilverlightApplication1
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The new key is one more than the largest CategoryID currently in the view, e.g. 8
            // when the highest is 7; Max throws if the view holds no categories.
            var c = new Category
            {
                CategoryID = dds.DataView.OfType<Category>().Max(x => x.CategoryID) + 1
            };

            c.CategoryName = "Category " + c.CategoryID;
            c.Description = "Category Description " + c.CategoryID;

            // The item is added to the collection underneath the view rather than to the view
            // itself.
            var categoryCollection = (ICollection<Category>)(dds.DataView.SourceCollection
                                      as Telerik.Windows.Data.QueryableDomainServiceCollectionView<Category>).SourceCollection;

            categoryCollection.Add(c);

            // Test RadDomainDataSourceExtensions
            // The callback form is used so the message appears only after the server has answered
            // the submit.
            dds.SubmitChangesWithCallback((rdds, args) =>
             {
                 MessageBox.Show("SubmittedChanges!");
             });
        }
    }
}
