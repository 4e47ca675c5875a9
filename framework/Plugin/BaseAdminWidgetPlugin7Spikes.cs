using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Nop.Core;
using Nop.Core.Infrastructure;
using Nop.Services.Cms;
using Nop.Services.Localization;
using Nop.Services.Plugins;
using Nop.Web.Framework.Menu;

namespace ObneRia.Nop.Framework.Plugin
{
    /// <summary>
    /// Base of the widget plug-ins that have admin pages: installs the plug-in's resources and adds
    /// its admin menu.
    /// </summary>
    public abstract class BaseAdminWidgetPlugin7Spikes : BasePlugin, IWidgetPlugin, IAdminMenuPlugin
    {
        private readonly IList<MenuItem7Spikes> _menuItems;
        private readonly string _resourceName;

        protected BaseAdminWidgetPlugin7Spikes(IList<MenuItem7Spikes> menuItems, string resourceName, string systemName, bool isTrialVersion, string urlInStore)
        {
            this._menuItems = menuItems;
            this._resourceName = resourceName;
            this.PluginDescriptor = new PluginDescriptor { SystemName = systemName };
        }

        /// <summary>
        /// The store's URL, ending in a slash.
        /// </summary>
        protected string StoreLocation => EngineContext.Current.Resolve<IWebHelper>().GetStoreLocation();

        /// <summary>
        /// Adds every resource of Resources/Resources.xml beside the plug-in's assembly, then the
        /// plug-in's own settings.
        /// </summary>
        public override void Install()
        {
            var localizationService = EngineContext.Current.Resolve<ILocalizationService>();
            var resourcesPath = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "Resources", "Resources.xml");

            foreach (var resource in XDocument.Load(resourcesPath).Root.Elements("Resource"))
            {
                localizationService.AddOrUpdatePluginLocaleResource((string)resource.Attribute("Name"), (string)resource.Attribute("Value"));
            }

            this.InstallAdditionalSettings();
        }

        /// <summary>
        /// A node titled by the plug-in's resource, with a child per menu item.
        /// </summary>
        public void ManageSiteMap(SiteMapNode rootNode)
        {
            var localizationService = EngineContext.Current.Resolve<ILocalizationService>();
            var pluginNode = new SiteMapNode { SystemName = this.PluginDescriptor.SystemName, Title = localizationService.GetResource(this._resourceName) };

            foreach (var menuItem in this._menuItems)
            {
                pluginNode.ChildNodes.Add(new SiteMapNode
                {
                    SystemName = menuItem.SubMenuName,
                    Title = localizationService.GetResource(menuItem.SubMenuName),
                    Url = this.StoreLocation + "Admin/" + menuItem.SubMenuRelativePath
                });
            }

            rootNode.ChildNodes.Add(pluginNode);
        }

        public abstract string GetWidgetViewComponentName(string widgetZone);

        protected abstract void InstallAdditionalSettings();
    }
}
