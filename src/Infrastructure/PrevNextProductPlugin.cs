/*
 * Defines the plugin on top of the base admin widget plugin class. It passes the admin menu entry,
 * resource name, system name, trial flag and store URL to the base constructor. It also names the
 * configuration page and the view component for every widget zone, and adds itself to the active
 * widgets on install.
 */
using Nop.Services.Configuration;
using ObneRia.Nop.Framework.Plugin;
using System;
using System.Collections.Generic;
using System.Linq;
using Nop.Core.Domain.Cms;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Infrastructure
{
    public class PrevNextProductPlugin : BaseAdminWidgetPlugin7Spikes
    {
        #region Properties

        public static bool IsTrialVersion => false;

        #endregion
        #region Fields

        private readonly ISettingService _settingService;
        private readonly WidgetSettings _widgetSettings;

        #endregion

        #region Ctor

        public PrevNextProductPlugin(ISettingService settingService, WidgetSettings widgetSettings)
            : base(MenuItems, Constants.Plugin.ResourceName, Constants.Plugin.SystemName, IsTrialVersion, Constants.Plugin.UrlInStore)
        {
            this._settingService = settingService;
            this._widgetSettings = widgetSettings;
        }
        #endregion
        #region Utilities

        protected override void InstallAdditionalSettings()
        {
            // widget should be automatically installed in order to be active
            if (!_widgetSettings.ActiveWidgetSystemNames.Contains(Constants.Plugin.SystemName))
            {
                // The Contains check keeps the system name from being added twice on a repeated
                // install, and the settings are saved only when the list changed.
                _widgetSettings.ActiveWidgetSystemNames.Add(Constants.Plugin.SystemName);
                _settingService.SaveSetting(_widgetSettings);
            }
        }

        #endregion
        #region Public Methods

        public override string GetConfigurationPageUrl()
        {
            // Points to the GET Settings action of the admin controller, relative to the store
            // location.
            return StoreLocation + "Admin/PrevNextProductAdmin/Settings";
        }

        public override string GetWidgetViewComponentName(string widgetZone)
        {
            // The widget zone is ignored: every zone gets the component registered under this
            // name.
            return "PrevNextProduct";
        }

        #endregion

        #region Fields

        /// <summary>
        /// Declared after the constructor but static, so it is initialized before any instance
        /// exists and the base constructor receives the filled list.
        /// </summary>
        private static readonly List<MenuItem7Spikes> MenuItems = new List<MenuItem7Spikes>
        {
            new MenuItem7Spikes
            {
                SubMenuName = "ObneRia.Plugins.PrevNextProduct.Admin.Settings",
                SubMenuRelativePath = "PrevNextProductAdmin/Settings"
            },
        };

        #endregion
    }
}
