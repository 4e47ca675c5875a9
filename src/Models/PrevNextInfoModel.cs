/*
 * View data for the widget: the SEO name, display name and picture of each neighbour, plus the
 * plugin theme. Neighbour fields are null when that neighbour is missing.
 */
using Nop.Web.Models.Media;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Models
{
    public class PrevNextInfoModel
    {
        public string PrevProductSeName { get; set; }

        public string PrevProductName { get; set; }

        public string NextProductSeName { get; set; }

        public string NextProductName { get; set; }

        public PictureModel PrevProductPictureModel { get; set; }

        public PictureModel NextProductPictureModel { get; set; }

        public string Theme { get; set; }
    }
}
