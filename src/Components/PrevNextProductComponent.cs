/*
 * Renders previous/next product links on a product page as a view component. It reads the product
 * id from the route and takes the first category the product is mapped to. It then asks the
 * service for that category's ordered product ids and the two neighbours, and loads those products
 * to build names, SEO names and thumbnails for the view. When the feature is off, no product id is
 * present or the product has no category, it returns empty content, so the widget zone stays
 * blank.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Media;
using Nop.Services.Catalog;
using Nop.Services.Localization;
using Nop.Web.Models.Media;
using ObneRia.Nop.Framework.Components;
using ObneRia.Nop.Framework.Theme;
using ObneRia.Nop.Plugins.PrevNextProduct.Domain;
using ObneRia.Nop.Plugins.PrevNextProduct.Infrastructure.Constants;
using ObneRia.Nop.Plugins.PrevNextProduct.Models;
using ObneRia.Nop.Plugins.PrevNextProduct.Services;
using Nop.Services.Media;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Components
{
    [ViewComponent(Name = "PrevNextProduct")]
    public class PrevNextProductComponent : Base7SpikesComponent
    {
        private readonly PrevNextProductSettings _prevNextProductSettings;
        private readonly MediaSettings _mediaSettings;
        private readonly IProductService _productService;
        private readonly IPictureService _pictureService;
        private readonly IPrevNextProductService _prevNextProductService;
        private readonly ILocalizationService _localizationService;
        private readonly ICategoryService _categoryService;

        public PrevNextProductComponent(
            IPrevNextProductService prevNextProductService,
            IProductService productService,
            ILocalizationService localizationService,
            ICategoryService categoryService,
            IPictureService pictureService,
            MediaSettings mediaSettings,
            PrevNextProductSettings prevNextProductSettings)
        {
            this._productService = productService;
            this._prevNextProductService = prevNextProductService;
            this._localizationService = localizationService;
            this._categoryService = categoryService;
            this._pictureService = pictureService;
            this._mediaSettings = mediaSettings;
            this._prevNextProductSettings = prevNextProductSettings;
        }

        public IViewComponentResult Invoke()
        {
            // Exits before any database work when the feature is switched off.
            if (_prevNextProductSettings.EnablePrevNextProduct == false)
            {
                return Content(string.Empty);
            }
         
            var productId = 0;

            // The key is matched case-insensitively; a route value that is not numeric makes
            // Convert.ToInt32 throw.
            if (RouteData.Values.Keys.Any(x => x.Equals("productid", StringComparison.OrdinalIgnoreCase)))
            {
                productId = Convert.ToInt32(RouteData.Values["productid"].ToString());
            }

            // Pages whose route has no product id, or an id of 0, render nothing.
            if (productId == 0)
            {
                return Content(string.Empty);
            }

            var productCategories = _categoryService.GetProductCategoriesByProductId(productId);

            if (productCategories.Count == 0)
            {
                return Content(string.Empty);
            }

            // Only the first mapping is used, so a product in several categories navigates within
            // whichever category comes first in the returned list.
            int categoryId = productCategories[0].CategoryId;
            
            var productIds = _prevNextProductService.GetProductIdsSortedByDisplayOrder(categoryId);
            // Either id is 0 when that side has no neighbour, for example at the list end without
            // looping, or when the product is not in the list at all.
            PrevNextProductIds nextAdnPrevResult = _prevNextProductService.PreparePrevNextIdsModel(productId, productIds, this._prevNextProductSettings);

            // Both neighbours are looked up even for an id of 0. The helpers below map a null
            // product to null fields.
            var prevProduct = this._productService.GetProductById(nextAdnPrevResult.PrevProductId);
            var nextProduct = this._productService.GetProductById(nextAdnPrevResult.NextProductId);
            
            // Each side is filled on its own, so one link can be present while the other is null.
            var prevnextModel = new PrevNextInfoModel()
            {
                PrevProductName = GetProductName(prevProduct),
                PrevProductSeName = GetProductSeName(prevProduct),

                NextProductName = GetProductName(nextProduct),
                NextProductSeName = GetProductSeName(nextProduct),

                PrevProductPictureModel = GetProductPictureModel(prevProduct),
                NextProductPictureModel = GetProductPictureModel(nextProduct),

                Theme = ThemeHelper.GetPluginTheme(Plugin.SystemName)
            };

            return View(Views.PrevNextProduct, prevnextModel);
        }

        /// <summary>
        /// Returns null for a null product or one without pictures. Otherwise it uses the first
        /// picture returned for the product: a thumbnail URL sized by the product-details thumbnail
        /// setting, a full-size URL with no target size, and the default entity picture as
        /// fallback. Title and alt text are localized formats filled with the product name.
        /// </summary>
        private PictureModel GetProductPictureModel(Product product)
        {
            if (product == null)
            {
                return null;
            }

            var picture = _productService.GetProductPicturesByProductId(product.Id).FirstOrDefault();

            PictureModel model = null;

            if (picture != null)
            {
                model = new PictureModel
                {
                    ImageUrl = _pictureService.GetPictureUrl(
                        pictureId: picture.PictureId,
                        targetSize: _mediaSettings.ProductThumbPictureSizeOnProductDetailsPage,
                        showDefaultPicture: true,
                        defaultPictureType: PictureType.Entity),
                    FullSizeImageUrl = _pictureService.GetPictureUrl(
                        pictureId: picture.PictureId,
                        showDefaultPicture: true,
                        defaultPictureType: PictureType.Entity),
                    Title = string.Format(_localizationService.GetResource("Media.Product.ImageLinkTitleFormat"), product.Name),
                    AlternateText = string.Format(_localizationService.GetResource("Media.Product.ImageAlternateTextFormat"), product.Name)
                };
            }

            return model;
        }

        private string GetProductName(Product product)
        {
            if (product == null)
            {
                return null;
            }

            var productName = this.LocalizationService.GetLocalized(product, x => x.Name);
            // Cuts the localized name to ProductTitleLength characters and appends the localized
            // ending only when something was cut. With a length of 10, the 20-character "Leather
            // Office Chair" becomes "Leather Of" plus the ending, while a 10-character name is
            // returned whole.
            var result = productName.Substring(0, Math.Min(productName.Length, this._prevNextProductSettings.ProductTitleLength));

            if (productName.Length > this._prevNextProductSettings.ProductTitleLength)
            {
                var resultEndting = this._localizationService.GetResource("ObneRia.Plugins.PrevNextProduct.ProductNameEnding");

                return result + resultEndting;
            }

            return result;
        }

        private string GetProductSeName(Product product)
        {
            // A missing neighbour gets no SE name, matching the null name and picture.
            if (product == null)
            {
                return null;
            }

            return this.UrlRecordService.GetSeName(product);
        }
    }
}
