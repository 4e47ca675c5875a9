/*
 * Carries the neighbour ids for one product; 0 on either side means there is no neighbour.
 */
namespace ObneRia.Nop.Plugins.PrevNextProduct.Domain
{
    public class PrevNextProductIds
    {
        #region Properties

        public int PrevProductId { get; set; }

        public int NextProductId { get; set; }
        
        #endregion
    }
}
