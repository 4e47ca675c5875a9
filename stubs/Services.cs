// Stand-in for the nopCommerce host's Nop.Data and Nop.Services libraries, which no registry
// serves: only the members that the plug-in, the framework and the example host call, with
// in-memory services doing the work.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Core.Caching;
using Nop.Core.Configuration;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Media;
using Nop.Core.Events;
using Nop.Data;
using Nop.Services.Events;

namespace Nop.Data
{
    public interface IRepository<TEntity>
    {
        IQueryable<TEntity> Table { get; }

        void Insert(TEntity entity);

        void Delete(TEntity entity);
    }

    /// <summary>
    /// A list in memory; Table is a snapshot.
    /// </summary>
    public class EntityRepository<TEntity> : IRepository<TEntity>
    {
        private ImmutableList<TEntity> _entities = ImmutableList<TEntity>.Empty;

        public IQueryable<TEntity> Table => this._entities.AsQueryable();

        public void Insert(TEntity entity)
        {
            ImmutableInterlocked.Update(ref this._entities, x => x.Add(entity));
        }

        public void Delete(TEntity entity)
        {
            ImmutableInterlocked.Update(ref this._entities, x => x.Remove(entity));
        }
    }
}

namespace Nop.Services.Caching
{
    public interface ICacheKeyService
    {
        CacheKey PrepareKeyForDefaultCache(CacheKey cacheKey, params object[] keyObjects);
    }

    public class CacheKeyService : ICacheKeyService
    {
        public CacheKey PrepareKeyForDefaultCache(CacheKey cacheKey, params object[] keyObjects)
        {
            // Formats the key with the objects as given, whereas nopCommerce's service first turns
            // entities into their ids and lists into joined strings.
            return new CacheKey(string.Format(cacheKey.Key, keyObjects));
        }
    }
}

namespace Nop.Services.Catalog
{
    public interface ICategoryService
    {
        IList<ProductCategory> GetProductCategoriesByProductId(int productId);
    }

    public class CategoryService : ICategoryService
    {
        private readonly IRepository<ProductCategory> _productCategoryRepository;

        public CategoryService(IRepository<ProductCategory> productCategoryRepository)
        {
            this._productCategoryRepository = productCategoryRepository;
        }

        public IList<ProductCategory> GetProductCategoriesByProductId(int productId)
        {
            return this._productCategoryRepository.Table.Where(x => x.Product.Id == productId).OrderBy(x => x.DisplayOrder).ToList();
        }
    }

    public interface IProductService
    {
        Product GetProductById(int productId);

        IList<ProductPicture> GetProductPicturesByProductId(int productId);

        void DeleteProduct(Product product);
    }

    public class ProductService : IProductService
    {
        private readonly IRepository<Product> _productRepository;
        private readonly IRepository<ProductCategory> _productCategoryRepository;
        private readonly IRepository<ProductPicture> _productPictureRepository;
        private readonly IEventPublisher _eventPublisher;

        public ProductService(
            IRepository<Product> productRepository,
            IRepository<ProductCategory> productCategoryRepository,
            IRepository<ProductPicture> productPictureRepository,
            IEventPublisher eventPublisher)
        {
            this._productRepository = productRepository;
            this._productCategoryRepository = productCategoryRepository;
            this._productPictureRepository = productPictureRepository;
            this._eventPublisher = eventPublisher;
        }

        public Product GetProductById(int productId)
        {
            return this._productRepository.Table.FirstOrDefault(x => x.Id == productId);
        }

        public IList<ProductPicture> GetProductPicturesByProductId(int productId)
        {
            return this._productPictureRepository.Table.Where(x => x.ProductId == productId).ToList();
        }

        /// <summary>
        /// nopCommerce marks the product Deleted and updates it, keeping its row. This stub removes
        /// the product and its category links outright, and the event it publishes carries no
        /// entity.
        /// </summary>
        public void DeleteProduct(Product product)
        {
            foreach (var productCategory in this._productCategoryRepository.Table.Where(x => x.Product.Id == product.Id))
            {
                this._productCategoryRepository.Delete(productCategory);
            }

            this._productRepository.Delete(product);
            this._eventPublisher.Publish(new EntityDeletedEvent<Product>());
        }
    }
}

namespace Nop.Services.Cms
{
    public interface IWidgetPlugin
    {
        string GetWidgetViewComponentName(string widgetZone);
    }
}

namespace Nop.Services.Configuration
{
    public interface ISettingService
    {
        T LoadSetting<T>(int storeId = 0) where T : ISettings, new();

        ISettings LoadSetting(Type type, int storeId = 0);

        void SaveSetting<T>(T settings, int storeId = 0) where T : ISettings;

        void SaveSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0, bool clearCache = true) where T : ISettings;

        bool SettingExists<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings;

        void DeleteSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings;

        void ClearCache();
    }

    /// <summary>
    /// Values are kept as JSON per (typename.property, store id); loads read a cached copy.
    /// </summary>
    public class SettingService : ISettingService
    {
        private readonly ConcurrentDictionary<(string Key, int StoreId), string> _values = new ConcurrentDictionary<(string Key, int StoreId), string>();
        private Dictionary<(string Key, int StoreId), string> _cachedValues;

        public T LoadSetting<T>(int storeId = 0) where T : ISettings, new()
        {
            return (T)this.LoadSetting(typeof(T), storeId);
        }

        /// <summary>
        /// Each property takes the store's value, else the all-stores (0) value, else its default.
        /// </summary>
        public ISettings LoadSetting(Type type, int storeId = 0)
        {
            var settings = (ISettings)Activator.CreateInstance(type);
            var values = this._cachedValues ??= new Dictionary<(string Key, int StoreId), string>(this._values);

            foreach (var property in type.GetProperties())
            {
                var key = GetKey(type, property.Name);

                if (values.TryGetValue((key, storeId), out var value) || values.TryGetValue((key, 0), out value))
                {
                    // Values here are JSON text, whereas nopCommerce keeps settings as strings
                    // made with type converters.
                    property.SetValue(settings, JsonSerializer.Deserialize(value, property.PropertyType));
                }
            }

            return settings;
        }

        public void SaveSetting<T>(T settings, int storeId = 0) where T : ISettings
        {
            foreach (var property in settings.GetType().GetProperties())
            {
                this._values[(GetKey(settings.GetType(), property.Name), storeId)] = JsonSerializer.Serialize(property.GetValue(settings));
            }

            this.ClearCache();
        }

        public void SaveSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0, bool clearCache = true) where T : ISettings
        {
            this._values[(GetKey(keySelector), storeId)] = JsonSerializer.Serialize(keySelector.Compile()(settings));

            if (clearCache)
            {
                this.ClearCache();
            }
        }

        public bool SettingExists<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings
        {
            return this._values.ContainsKey((GetKey(keySelector), storeId));
        }

        public void DeleteSetting<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings
        {
            this._values.TryRemove((GetKey(keySelector), storeId), out _);
            this.ClearCache();
        }

        public void ClearCache()
        {
            this._cachedValues = null;
        }

        private static string GetKey<T, TPropType>(Expression<Func<T, TPropType>> keySelector)
        {
            return GetKey(typeof(T), ((MemberExpression)keySelector.Body).Member.Name);
        }

        private static string GetKey(Type type, string propertyName)
        {
            return $"{type.Name}.{propertyName}".ToLowerInvariant();
        }
    }
}

namespace Nop.Services.Events
{
    public interface IConsumer<T>
    {
        void HandleEvent(T eventMessage);
    }

    public interface IEventPublisher
    {
        void Publish<TEvent>(TEvent @event);
    }

    public class EventPublisher : IEventPublisher
    {
        private readonly IServiceProvider _serviceProvider;

        public EventPublisher(IServiceProvider serviceProvider)
        {
            this._serviceProvider = serviceProvider;
        }

        /// <summary>
        /// nopCommerce's publisher catches and logs a consumer's exception and goes on. Here the
        /// exception propagates and the remaining consumers are skipped.
        /// </summary>
        public void Publish<TEvent>(TEvent @event)
        {
            foreach (var consumer in this._serviceProvider.GetServices<IConsumer<TEvent>>())
            {
                consumer.HandleEvent(@event);
            }
        }
    }
}

namespace Nop.Services.Localization
{
    public interface ILocalizationService
    {
        string GetResource(string resourceKey);

        TPropType GetLocalized<TEntity, TPropType>(TEntity entity, Expression<Func<TEntity, TPropType>> keySelector) where TEntity : BaseEntity;

        void AddOrUpdatePluginLocaleResource(string resourceName, string resourceValue);
    }

    /// <summary>
    /// One language: the host's own resources that the plug-in reads, and those that plug-ins
    /// install. A missing resource answers with its name.
    /// </summary>
    public class LocalizationService : ILocalizationService
    {
        private readonly ConcurrentDictionary<string, string> _resources = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["Admin.Configuration.Updated"] = "The configuration has been updated successfully.",
            ["Media.Product.ImageLinkTitleFormat"] = "Show details for {0}",
            ["Media.Product.ImageAlternateTextFormat"] = "Picture of {0}"
        };

        public string GetResource(string resourceKey)
        {
            return this._resources.TryGetValue(resourceKey, out var value) ? value : resourceKey;
        }

        public TPropType GetLocalized<TEntity, TPropType>(TEntity entity, Expression<Func<TEntity, TPropType>> keySelector) where TEntity : BaseEntity
        {
            // Returns the entity's own value, whereas nopCommerce first looks up the localized
            // value for the current language.
            return keySelector.Compile()(entity);
        }

        public void AddOrUpdatePluginLocaleResource(string resourceName, string resourceValue)
        {
            this._resources[resourceName] = resourceValue;
        }
    }
}

namespace Nop.Services.Media
{
    public interface IPictureService
    {
        string GetPictureUrl(int pictureId, int targetSize = 0, bool showDefaultPicture = true, PictureType defaultPictureType = PictureType.Entity);
    }

    public class PictureService : IPictureService
    {
        public string GetPictureUrl(int pictureId, int targetSize = 0, bool showDefaultPicture = true, PictureType defaultPictureType = PictureType.Entity)
        {
            // Builds a URL from the id and size alone, whether or not such a picture exists, and
            // ignores the other arguments. nopCommerce's service loads the picture and makes a
            // thumbnail of that size.
            return $"/images/{pictureId}_{targetSize}.png";
        }
    }
}

namespace Nop.Services.Plugins
{
    public class PluginDescriptor
    {
        public string SystemName { get; set; }
    }

    public abstract class BasePlugin
    {
        public PluginDescriptor PluginDescriptor { get; set; }

        public abstract string GetConfigurationPageUrl();

        public abstract void Install();
    }
}

namespace Nop.Services.Security
{
    public interface IPermissionService
    {
        bool Authorize(string permissionRecordSystemName);
    }

    /// <summary>
    /// A plain sign-in stand-in: the example's visitor is the signed-in store owner, who holds
    /// every permission.
    /// </summary>
    public class PermissionService : IPermissionService
    {
        public bool Authorize(string permissionRecordSystemName)
        {
            return true;
        }
    }
}

namespace Nop.Services.Seo
{
    public interface IUrlRecordService
    {
        string GetSeName(Product product);
    }

    public class UrlRecordService : IUrlRecordService
    {
        public string GetSeName(Product product)
        {
            // Derives the slug from the name on each call, whereas nopCommerce reads the slug
            // stored in the URL records for the entity.
            return Regex.Replace(product.Name.ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
        }
    }
}
