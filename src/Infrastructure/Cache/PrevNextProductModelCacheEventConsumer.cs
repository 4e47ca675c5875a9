/*
 * Clears the cached per-category product id lists whenever a product is inserted, updated or
 * deleted, so the next request rebuilds them from the database. Each handler removes every entry
 * whose key starts with the prefix of the service's key template. That covers all categories,
 * stores and store-limitation flags, not just the affected category.
 */
using Nop.Core;
using Nop.Core.Caching;
using Nop.Core.Domain.Catalog;
using Nop.Core.Events;
using Nop.Services.Events;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Infrastructure.Cache
{
    public class PrevNextProductModelCacheEventConsumer : IConsumer<EntityInsertedEvent<Product>>,
        IConsumer<EntityUpdatedEvent<Product>>,IConsumer<EntityDeletedEvent<Product>>
    {
        private readonly IStaticCacheManager _staticCacheManager;

        public PrevNextProductModelCacheEventConsumer(IStaticCacheManager staticCacheManager)
        {
            this._staticCacheManager = staticCacheManager;
        }

        public void HandleEvent(EntityInsertedEvent<Product> eventMessage)
        {
            _staticCacheManager.RemoveByPrefix("Nop.product.ids.by.category.id");
        }
        
        public void HandleEvent(EntityUpdatedEvent<Product> eventMessage)
        {
            _staticCacheManager.RemoveByPrefix("Nop.product.ids.by.category.id");
        }
        public void HandleEvent(EntityDeletedEvent<Product> eventMessage)
        {
            _staticCacheManager.RemoveByPrefix("Nop.product.ids.by.category.id");
        }
    } 
}
