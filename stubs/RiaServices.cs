// Stand-in for the WCF RIA Services client (System.ServiceModel.DomainServices.Client): only the members
// that the application calls. Operations go over plain HTTP with JSON bodies, and complete before the call
// returns.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.ServiceModel.Web;
using System.Windows;

namespace System.ServiceModel.DomainServices.Client;

/// <summary>
/// Imitates the RIA Services client. Entities track their own state, the sets of one container
/// share a list of deleted entities, and a context loads and submits these through a domain client.
/// </summary>
public sealed class RoundtripOriginalAttribute : Attribute { }

public enum EntityState { Detached, Unmodified, Modified, New, Deleted }

/// <summary>
/// The real EntitySetOperations also has None, Add, Edit and Remove; this stub has only All.
/// </summary>
public enum EntitySetOperations { All }

public abstract class Entity : INotifyPropertyChanged
{
    internal EntityState EntityState { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;

    public abstract object GetIdentity();

    /// <summary>
    /// Throws ValidationException when the value breaks the property's data annotations, or when a
    /// property that is not editable is set while the entity is attached and not new.
    /// </summary>
    protected void ValidateProperty(string propertyName, object value)
    {
        var editable = this.GetType().GetProperty(propertyName).GetCustomAttribute<EditableAttribute>();
        if (editable != null && !editable.AllowEdit && !(editable.AllowInitialValue && this.EntityState is EntityState.New or EntityState.Detached))
        {
            throw new ValidationException("The " + propertyName + " field cannot be changed.");
        }

        Validator.ValidateProperty(value, new ValidationContext(this) { MemberName = propertyName });
    }

    protected void RaiseDataMemberChanging(string propertyName)
    {
        if (this.EntityState == EntityState.Unmodified)
        {
            this.EntityState = EntityState.Modified;
        }
    }

    protected void RaiseDataMemberChanged(string propertyName) => this.RaisePropertyChanged(propertyName);

    protected void RaisePropertyChanged(string propertyName) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

public sealed class EntitySet<T> : Collection<T> where T : Entity
{
    private readonly List<Entity> deleted;

    internal EntitySet(List<Entity> deleted) => this.deleted = deleted;

    /// <summary>Attaches loaded entities; where the identity is already in the set, the current one stays.</summary>
    internal void Attach(IEnumerable<T> entities)
    {
        foreach (var entity in entities.Where(e => !this.Holds(e)))
        {
            entity.EntityState = EntityState.Unmodified;
            base.InsertItem(this.Count, entity);
        }
    }

    protected override void InsertItem(int index, T entity)
    {
        if (this.Holds(entity))
        {
            throw new InvalidOperationException("An entity with the same identity already exists in this EntitySet.");
        }

        entity.EntityState = EntityState.New;
        base.InsertItem(index, entity);
    }

    protected override void RemoveItem(int index)
    {
        var entity = this[index];
        entity.EntityState = entity.EntityState == EntityState.New ? EntityState.Detached : EntityState.Deleted;
        if (entity.EntityState == EntityState.Deleted)
        {
            this.deleted.Add(entity);
        }

        base.RemoveItem(index);
    }

    private bool Holds(T entity) => this.Any(e => e.GetIdentity().Equals(entity.GetIdentity()));
}

public abstract class EntityContainer
{
    internal List<IEnumerable<Entity>> Sets { get; } = new List<IEnumerable<Entity>>();

    internal List<Entity> Deleted { get; } = new List<Entity>();

    public EntitySet<T> GetEntitySet<T>() where T : Entity => this.Sets.OfType<EntitySet<T>>().Single();

    /// <summary>
    /// The operations argument is ignored here, so every set allows adding, editing and removing,
    /// unlike the real client, which refuses operations the set was not created with.
    /// </summary>
    protected void CreateEntitySet<T>(EntitySetOperations operations) where T : Entity => this.Sets.Add(new EntitySet<T>(this.Deleted));
}

public sealed class EntityQuery<T> where T : Entity
{
    internal EntityQuery(string queryName) => this.QueryName = queryName;

    internal string QueryName { get; }
}

public sealed class QueryResult<T>
{
    public IEnumerable<T> RootResults { get; set; }
}

public sealed class ChangeSetEntry
{
    public EntityState Operation { get; set; }

    public object Entity { get; set; }
}

public sealed class DomainServiceFault
{
    public string ErrorMessage { get; set; }
}

public abstract class DomainClient
{
    /// <summary>Calls the service operation; a fault from the service is thrown as InvalidOperationException.</summary>
    internal abstract object Invoke(string operationName, object body);
}

/// <summary>Calls the operations that TContract declares at the service address, relative to the application's.</summary>
public sealed class WebDomainClient<TContract> : DomainClient
{
    private static readonly HttpClient Http = new HttpClient();
    private readonly Uri serviceUri;

    public WebDomainClient(Uri serviceUri) => this.serviceUri = serviceUri;

    internal override object Invoke(string operationName, object body)
    {
        var get = typeof(TContract).GetMethod("Begin" + operationName).IsDefined(typeof(WebGetAttribute));
        using var request = new HttpRequestMessage(get ? HttpMethod.Get : HttpMethod.Post, new Uri(Application.Current.Source, this.serviceUri + "/" + operationName));
        request.Content = get ? null : JsonContent.Create(body);
        using var response = Http.Send(request);
        if (!response.IsSuccessStatusCode)
        {
            throw new InvalidOperationException(response.Content.ReadFromJsonAsync<DomainServiceFault>().Result.ErrorMessage);
        }

        return response.Content.ReadFromJsonAsync(typeof(TContract).GetMethod("End" + operationName).ReturnType).Result;
    }
}

public abstract class DomainContext
{
    private readonly DomainClient domainClient;
    private EntityContainer entityContainer;

    protected DomainContext(DomainClient domainClient) => this.domainClient = domainClient;

    public EntityContainer EntityContainer => this.entityContainer ??= this.CreateEntityContainer();

    /// <summary>Loads the query's results into the container's entity set.</summary>
    public void Load<T>(EntityQuery<T> query) where T : Entity
    {
        // The real Load returns a LoadOperation to observe; this one returns nothing.
        var result = (QueryResult<T>)this.domainClient.Invoke(query.QueryName, null);
        this.EntityContainer.GetEntitySet<T>().Attach(result.RootResults);
    }

    /// <summary>
    /// Sends every new, modified and deleted entity as one change set; once the service accepts it they
    /// are unmodified (deleted ones detached), else they stay pending. Completed gets the service's error, if any.
    /// </summary>
    public void SubmitChanges(Action<Exception> completed)
    {
        var changes = this.EntityContainer.Sets.SelectMany(set => set).Where(e => e.EntityState != EntityState.Unmodified)
            .Concat(this.EntityContainer.Deleted).ToList();
        try
        {
            // The real SubmitChanges hands its callback a SubmitOperation and returns one; here
            // the callback gets only the exception, or null.
            this.domainClient.Invoke("SubmitChanges", changes.Select(e => new ChangeSetEntry { Operation = e.EntityState, Entity = e }).ToList());
            changes.ForEach(e => e.EntityState = e.EntityState == EntityState.Deleted ? EntityState.Detached : EntityState.Unmodified);
            this.EntityContainer.Deleted.Clear();
        }
        catch (InvalidOperationException e)
        {
            completed(e);
            return;
        }

        completed(null);
    }

    protected abstract EntityContainer CreateEntityContainer();

    protected void ValidateMethod(string methodName, IDictionary<string, object> parameters)
    {
        foreach (var parameter in this.GetType().GetMethod(methodName).GetParameters())
        {
            var context = new ValidationContext(this) { MemberName = parameter.Name };
            Validator.ValidateValue(parameters[parameter.Name], context, parameter.GetCustomAttributes<ValidationAttribute>());
        }
    }

    /// <summary>
    /// The parameters, hasSideEffects and isComposable arguments are ignored, so a query is only
    /// its name, unlike the real client, which sends the parameters with it.
    /// </summary>
    protected EntityQuery<T> CreateQuery<T>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable)
        where T : Entity => new EntityQuery<T>(queryName);
}
