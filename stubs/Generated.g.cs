// Stand-in for what Silverlight's markup compiler generates from App.xaml and MainPage.xaml.
using System;
using System.Windows;
using Telerik.Windows.Controls;

namespace SilverlightApplication1;

public partial class App
{
    public void InitializeComponent()
    {
        Application.LoadComponent(this, new Uri("/SilverlightApplication1;component/App.xaml", UriKind.Relative));
    }
}

public partial class MainPage
{
    internal RadDomainDataSource dds;
    internal RadGridView radGridView;

    public void InitializeComponent()
    {
        Application.LoadComponent(this, new Uri("/SilverlightApplication1;component/MainPage.xaml", UriKind.Relative));
        this.dds = (RadDomainDataSource)this.FindName("dds");
        this.radGridView = (RadGridView)this.FindName("radGridView");
    }
}
