/*
 * Constants for the plugin's identity: the display name, the menu resource key, the folder name,
 * and the store page URL passed to the base plugin. It also holds the system name used for widget
 * activation, authorization and routes.
 */
namespace ObneRia.Nop.Plugins.PrevNextProduct.Infrastructure.Constants
{
    public class Plugin
    {
        public const string Name =  "Nop Prev-Next Product";
        public const string ResourceName = "ObneRia.Plugins.PrevNextProduct.Admin.Menu.MenuName";
        public const string FolderName = "ObneRia.Nop.Plugins.PrevNextProduct";
        public const string SystemName = "ObneRia.Nop.Plugins.PrevNextProduct";
        public const string UrlInStore = "http://www.plugin-vendor.example/previous-next-product-plugin-for-nopcommerce";
    }
}
