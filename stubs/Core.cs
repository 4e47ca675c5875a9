// Stand-in for the nopCommerce host's Nop.Core library, which no registry serves: only the members
// that the plug-in, the framework and the example host call, doing their work in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Domain.Stores;

namespace Nop.Core
{
    public abstract class BaseEntity
    {
        public int Id { get; set; }
    }

    public interface IStoreContext
    {
        Store CurrentStore { get; }

        int ActiveStoreScopeConfiguration { get; }
    }

    public interface IWorkContext
    {
    }

    public interface IWebHelper
    {
        string GetStoreLocation();
    }

    public class WebHelper : IWebHelper
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public WebHelper(IHttpContextAccessor httpContextAccessor)
        {
            this._httpContextAccessor = httpContextAccessor;
        }

        public string GetStoreLocation()
        {
            var request = this._httpContextAccessor.HttpContext.Request;
            return $"{request.Scheme}://{request.Host}{request.PathBase}/";
        }
    }
}

namespace Nop.Core.Caching
{
    public class CacheKey
    {
        public CacheKey(string key)
        {
            this.Key = key;
        }

        public string Key { get; }
    }

    public interface IStaticCacheManager
    {
        T Get<T>(CacheKey key, Func<T> acquire);

        void RemoveByPrefix(string prefix);
    }

    /// <summary>
    /// Items stay until removed by prefix. Unlike nopCommerce's cache, nothing here expires with
    /// time, and CacheKey carries no cache time.
    /// </summary>
    public class MemoryCacheManager : IStaticCacheManager
    {
        private readonly ConcurrentDictionary<string, object> _items = new ConcurrentDictionary<string, object>();

        public T Get<T>(CacheKey key, Func<T> acquire)
        {
            return (T)this._items.GetOrAdd(key.Key, _ => acquire());
        }

        public void RemoveByPrefix(string prefix)
        {
            foreach (var key in this._items.Keys.Where(x => x.StartsWith(prefix, StringComparison.Ordinal)))
            {
                this._items.TryRemove(key, out _);
            }
        }
    }
}

namespace Nop.Core.Configuration
{
    public interface ISettings
    {
    }
}

namespace Nop.Core.Domain.Catalog
{
    public class Product : BaseEntity
    {
        public string Name { get; set; }

        public bool Published { get; set; }

        public bool Deleted { get; set; }

        public bool LimitedToStores { get; set; }
    }

    public class ProductCategory : BaseEntity
    {
        public Product Product { get; set; }

        public int CategoryId { get; set; }

        public int DisplayOrder { get; set; }
    }

    public class ProductPicture : BaseEntity
    {
        public int ProductId { get; set; }

        public int PictureId { get; set; }
    }

    public class CatalogSettings : Configuration.ISettings
    {
        public bool IgnoreStoreLimitations { get; set; }
    }
}

namespace Nop.Core.Domain.Stores
{
    public class Store : BaseEntity
    {
        public string Name { get; set; }

        /// <summary>
        /// Comma-separated host names that select this store.
        /// </summary>
        public string Hosts { get; set; }
    }

    public class StoreMapping : BaseEntity
    {
        public int EntityId { get; set; }

        public string EntityName { get; set; }

        public int StoreId { get; set; }
    }
}

namespace Nop.Core.Domain.Cms
{
    public class WidgetSettings : Configuration.ISettings
    {
        public List<string> ActiveWidgetSystemNames { get; set; } = new List<string>();
    }
}

namespace Nop.Core.Domain.Common
{
    public class AdminAreaSettings : Configuration.ISettings
    {
    }
}

namespace Nop.Core.Domain.Media
{
    public class MediaSettings : Configuration.ISettings
    {
        public int ProductThumbPictureSizeOnProductDetailsPage { get; set; } = 550;
    }

    public enum PictureType
    {
        Entity
    }
}

namespace Nop.Core.Events
{
    public class EntityInsertedEvent<T>
    {
    }

    public class EntityUpdatedEvent<T>
    {
    }

    public class EntityDeletedEvent<T>
    {
    }
}

namespace Nop.Core.Infrastructure
{
    public static class EngineContext
    {
        public static NopEngine Current { get; } = new NopEngine();
    }

    /// <summary>
    /// Resolves from the current request's scope, or from the root container outside a request.
    /// </summary>
    public class NopEngine
    {
        public IServiceProvider ServiceProvider { get; set; }

        public T Resolve<T>()
        {
            var services = this.ServiceProvider.GetService<IHttpContextAccessor>()?.HttpContext?.RequestServices ?? this.ServiceProvider;
            return services.GetRequiredService<T>();
        }
    }
}

namespace Nop.Core.Infrastructure.DependencyManagement
{
    public interface IDependencyRegistrar
    {
        void Register(ContainerBuilder builder);
    }
}
