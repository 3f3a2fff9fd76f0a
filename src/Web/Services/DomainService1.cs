/*
 * Client-side domain context that talks to the DomainService1 service. The default constructor
 * uses a relative service address, while the others take an address or a ready domain client. It
 * holds one entity set of Category records that allows all operations, exposes it as Categories,
 * and builds the GetCategories query. Loading that query fills the set, and submitting changes
 * sends the set's edits through the contract's SubmitChanges pair.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.DomainServices.Client;
using SilverlightApplication1.Web.Models;

namespace SilverlightApplication1.Web.Services
{
    public sealed class DomainService1 : DomainContext
    {
        /// <summary>
        /// Both convenience constructors wrap an address in a WebDomainClient for the contract
        /// below and chain to the DomainClient constructor.
        /// </summary>
        public DomainService1() :
            this(new WebDomainClient<IDomainService1Contract>(new Uri("SilverlightApplication1-Web-Services-DomainService1.svc", UriKind.Relative)))
        {
        }

        public DomainService1(Uri serviceUri) :
            this(new WebDomainClient<IDomainService1Contract>(serviceUri))
        {
        }

        public DomainService1(DomainClient domainClient) :
            base(domainClient)
        {
        }

        #region Domain Invocation

        protected override EntityContainer CreateEntityContainer()
        {
            return new DomainService1EntityContainer();
        }

        internal sealed class DomainService1EntityContainer : EntityContainer
        {
            public DomainService1EntityContainer()
            {
                // EntitySetOperations.All lets the set accept added, edited and removed Category
                // entities, which the page's insert relies on.
                this.CreateEntitySet<SilverlightApplication1.Web.Models.Category>(EntitySetOperations.All);
            }
        }

        #region Service Contract

        /// <summary>
        /// The contract follows the asynchronous Begin/End pattern. Each operation is a Begin
        /// method returning an IAsyncResult, paired with an End method that takes it back to
        /// produce the result.
        /// </summary>
        [System.ServiceModel.ServiceContractAttribute()]
        public interface IDomainService1Contract
        {
			
			
            [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/DomainService1/GetCategories", ReplyAction="http://tempuri.org/DomainService1/GetCategoriesResponse")]
            [System.ServiceModel.Web.WebGetAttribute()]
            [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.DomainServices.Client.DomainServiceFault), Action="http://tempuri.org/DomainService1/GetCategoriesDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            System.IAsyncResult BeginGetCategories(System.AsyncCallback callback, object asyncState);
            
            System.ServiceModel.DomainServices.Client.QueryResult<SilverlightApplication1.Web.Models.Category> EndGetCategories(System.IAsyncResult result);
            
			
			
            [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/DomainService1/SubmitChanges", ReplyAction="http://tempuri.org/DomainService1/SubmitChangesResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.DomainServices.Client.DomainServiceFault), Action="http://tempuri.org/DomainService1/SubmitChangesDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            System.IAsyncResult BeginSubmitChanges(System.Collections.Generic.IEnumerable<System.ServiceModel.DomainServices.Client.ChangeSetEntry> changeSet, System.AsyncCallback callback, object asyncState);
            
            System.Collections.Generic.IEnumerable<System.ServiceModel.DomainServices.Client.ChangeSetEntry> EndSubmitChanges(System.IAsyncResult result);
        }

        #endregion

        public EntitySet<SilverlightApplication1.Web.Models.Category> Categories
        {
            get
            {
                // The set is looked up in the entity container on each access rather than stored
                // in a field.
                return this.EntityContainer.GetEntitySet<SilverlightApplication1.Web.Models.Category>();
            }
        }

        public EntityQuery<SilverlightApplication1.Web.Models.Category> GetCategoriesQuery()
        {
            this.ValidateMethod("GetCategoriesQuery", null);
            // The query takes no parameters, and the false and true flags mark it as free of side
            // effects and composable, so it can be further filtered or sorted.
            return base.CreateQuery<SilverlightApplication1.Web.Models.Category>("GetCategories", null, false, true);
        }
		

        #endregion
    }
}
