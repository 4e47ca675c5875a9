/*
 * Works out which products sit before and after a given product in a category.
 * GetProductIdsSortedByDisplayOrder builds the category's published, not deleted, store-visible
 * product ids ordered by display order. It caches that list per category, store and
 * store-limitation setting, and the cache event consumer clears these entries on product changes.
 * PreparePrevNextIdsModel then finds the current id in the list and fills the neighbour ids
 * through the two utility methods, using 0 for none and wrapping around the ends when looping is
 * on.
 */
using System.Collections.Generic;
using System.Linq;
using Nop.Core;
using Nop.Core.Caching;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Stores;
using ObneRia.Nop.Plugins.PrevNextProduct.Domain;
using ObneRia.Nop.Services.Helpers;
using Nop.Data;
using Nop.Services.Caching;
using Nop.Services.Catalog;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Services
{
    public class PrevNextProductService : IPrevNextProductService
    {
        #region Constants

        /// <summary>
        /// The placeholders take category id, store id and the IgnoreStoreLimitations flag in that
        /// order. The leading text must stay the prefix that the cache consumer removes.
        /// </summary>
        private static CacheKey PRODUCTIDS_BY_CATEGORYID => new CacheKey("Nop.product.ids.by.category.id-{0}.store.id-{1}.ignore.store.limitation-{2}");

        #endregion

        #region Fields

        private readonly IAclHelper _aclHelper;
        private readonly IStoreContext _storeContext;
        private readonly IRepository<ProductCategory> _productCategoryRepository;
        private readonly IRepository<StoreMapping> _storeMappingRepository;
        private readonly CatalogSettings _catalogSettings;
        private readonly IStaticCacheManager _staticCacheManager;
        private readonly ICategoryService _categoryService;
        private readonly ICacheKeyService _cacheKeyService;

        #endregion

        #region Ctor

        public PrevNextProductService(
            IStaticCacheManager staticCacheManager,
            IAclHelper aclHelper,
            IStoreContext storeContext,
            IRepository<ProductCategory> productCategoryRepository,
            IRepository<StoreMapping> storeMappingRepository,
            CatalogSettings catalogSettings,
            ICategoryService categoryService,
            ICacheKeyService cacheKeyService)
        {
            this._staticCacheManager = staticCacheManager;
            this._catalogSettings = catalogSettings;
            this._categoryService = categoryService;

            this._aclHelper = aclHelper;
            this._storeContext = storeContext;
            this._productCategoryRepository = productCategoryRepository;
            this._storeMappingRepository = storeMappingRepository;
            this._cacheKeyService = cacheKeyService;
        }

        #endregion

        #region Methods

        public IList<int> GetProductIdsSortedByDisplayOrder(int productCategoryId)
        {
            // The current store goes into both the key and the query, so each store gets its own
            // list.
            var storeId = _storeContext.CurrentStore.Id;
            var cacheKey = _cacheKeyService.PrepareKeyForDefaultCache(PRODUCTIDS_BY_CATEGORYID,
                productCategoryId, storeId, _catalogSettings.IgnoreStoreLimitations);

            // The factory runs only on a cache miss. After that the list is served from the static
            // cache until it expires or a product insert, update or delete clears it.
            return _staticCacheManager.Get(cacheKey, () =>
            {
                // A product passes the store filter when store limitations are ignored globally,
                // when it is not limited to stores, or when a Product store mapping exists for the
                // current store.
                var query = from pc in _productCategoryRepository.Table
                            where pc.CategoryId == productCategoryId && pc.Product.Published && !pc.Product.Deleted
                            where _catalogSettings.IgnoreStoreLimitations || !pc.Product.LimitedToStores || _storeMappingRepository.Table.Any(sm =>
                                sm.EntityName == nameof(Product) && sm.EntityId == pc.Product.Id && sm.StoreId == storeId)
                            orderby pc.DisplayOrder
                            select pc;

                var products =  query.Select(x => x.Product).ToList();
                
                return products.Select(x => x.Id).ToList();
            });
        }

        /// <summary>
        /// Returns both ids as 0 when the list has fewer than two entries or lacks the current id.
        /// A single-entry list is skipped so that looping cannot point the product at itself. With
        /// duplicate ids, the first occurrence decides.
        /// </summary>
        public PrevNextProductIds PreparePrevNextIdsModel(int currentProductId, IList<int> sortedProductIds, PrevNextProductSettings settings)
        {
            var result = new PrevNextProductIds();

            if (sortedProductIds.Count > 1)
            {
                for (int i = 0; i < sortedProductIds.Count; i++)
                {
                    if (sortedProductIds[i] == currentProductId)
                    {
                        // Trace for [5, 8, 13] with current 13 at index 2: next would be index 3,
                        // past the end, so it wraps to 5 with looping and is 0 without; previous
                        // is 8.
                        this.SetNextProductId(i, result, sortedProductIds, settings);

                        this.SetPrevProductId(i, result, sortedProductIds, settings);

                        break;
                    }
                }
            }

            return result;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Steps one index forward; past the last index it wraps to index 0 when looping, otherwise
        /// the result is 0.
        /// </summary>
        private void SetNextProductId(int currentProductIndex, PrevNextProductIds currentProduct, IList<int> sortedProductIds, PrevNextProductSettings settings)
        {
            int nextProductIndex = currentProductIndex + 1;

            if ((nextProductIndex >= sortedProductIds.Count) && settings.EnableProductLooping)
            {
                nextProductIndex = 0;
            }

            if (nextProductIndex < sortedProductIds.Count)
            {
                currentProduct.NextProductId = sortedProductIds[nextProductIndex];
            }
            else
            {
                currentProduct.NextProductId = 0;
            }
        }

        /// <summary>
        /// Mirrors the forward step: from index 0, looping wraps to the last id (13 in [5, 8, 13]),
        /// otherwise the previous id is 0.
        /// </summary>
        private void SetPrevProductId(int currentProductIndex, PrevNextProductIds currentProduct, IList<int> sortedProductIds, PrevNextProductSettings settings)
        {
            int productPrevIndex = currentProductIndex - 1;

            if ((productPrevIndex < 0) && settings.EnableProductLooping)
            {
                productPrevIndex = sortedProductIds.Count - 1;
            }

            if (productPrevIndex >= 0)
            {
                currentProduct.PrevProductId = sortedProductIds[productPrevIndex];
            }
            else
            {
                currentProduct.PrevProductId = 0;
            }
        }
        #endregion

    }
}
