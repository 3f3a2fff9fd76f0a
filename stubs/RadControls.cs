// Stand-in for the Telerik.Windows.* controls that MainPage uses: only the members that it calls.
using System;
using System.Collections;
using System.ComponentModel;
using System.ServiceModel.DomainServices.Client;
using System.Windows;
using Telerik.Windows.Controls.DomainServices;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadGridView : FrameworkElement
    {
        public IEnumerable ItemsSource { get; set; }
    }

    /// <summary>
    /// Only the AutoLoad path loads here. The Telerik control also has a public Load method, but
    /// this stub has none, so one with AutoLoad false keeps a null DataView.
    /// </summary>
    public class RadDomainDataSource : FrameworkElement, ISupportInitialize
    {
        public string QueryName { get; set; }

        public bool AutoLoad { get; set; }

        public DomainContext DomainContext { get; set; }

        public DataItemCollection DataView { get; private set; }

        public event EventHandler<DomainServiceSubmittedChangesEventArgs> SubmittedChanges;

        /// <summary>Submits through the context and raises SubmittedChanges once the service has answered.</summary>
        public void SubmitChanges() => this.DomainContext.SubmitChanges(error => this.SubmittedChanges?.Invoke(this, new DomainServiceSubmittedChangesEventArgs(error)));

        void ISupportInitialize.BeginInit()
        {
        }

        /// <summary>With AutoLoad, loads the context's QueryName + "Query" once the parser has set the properties.</summary>
        void ISupportInitialize.EndInit()
        {
            if (this.AutoLoad)
            {
                dynamic query = this.DomainContext.GetType().GetMethod(this.QueryName + "Query").Invoke(this.DomainContext, null);
                this.DataView = this.Load(query);
            }
        }

        private DataItemCollection Load<T>(EntityQuery<T> query) where T : Entity
        {
            this.DomainContext.Load(query);
            return new DataItemCollection(new QueryableDomainServiceCollectionView<T>(this.DomainContext.EntityContainer.GetEntitySet<T>()));
        }
    }
}

namespace Telerik.Windows.Controls.DomainServices
{
    public class DomainServiceSubmittedChangesEventArgs : EventArgs
    {
        public DomainServiceSubmittedChangesEventArgs(Exception error) => this.Error = error;

        public Exception Error { get; }
    }
}

namespace Telerik.Windows.Data
{
    /// <summary>Enumerates its source collection as it is now.</summary>
    public class DataItemCollection : IEnumerable
    {
        public DataItemCollection(IEnumerable sourceCollection) => this.SourceCollection = sourceCollection;

        public IEnumerable SourceCollection { get; }

        public IEnumerator GetEnumerator() => this.SourceCollection.GetEnumerator();
    }

    public class QueryableDomainServiceCollectionView<T> : DataItemCollection where T : Entity
    {
        public QueryableDomainServiceCollectionView(EntitySet<T> entitySet)
            : base(entitySet)
        {
        }
    }
}
