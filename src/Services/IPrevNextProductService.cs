/*
 * Service contract used by the component: fetch a category's visible product ids in display order,
 * then find one id's neighbours in that list.
 */
using System.Collections.Generic;
using ObneRia.Nop.Plugins.PrevNextProduct.Domain;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Services
{
    public interface IPrevNextProductService
    {
        IList<int> GetProductIdsSortedByDisplayOrder(int productCategoryId);

        PrevNextProductIds PreparePrevNextIdsModel(int currentProductId, IList<int> products, PrevNextProductSettings settings);
    }
}
