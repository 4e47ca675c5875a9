/*
 * Serves the admin settings page for the previous/next product widget. The GET action loads the
 * settings for the store scope chosen in admin, maps them to the view model and marks which values
 * have store-specific overrides; the POST action writes them back. Both actions tie the enabled
 * flag to the plugin's presence in the shared WidgetSettings list of active widgets. After saving,
 * the setting cache is cleared and the browser is sent back to the GET action.
 */
using Microsoft.AspNetCore.Mvc;
using ObneRia.Nop.Framework.Areas.Admin.Controllers;
using ObneRia.Nop.Framework.Areas.Admin.ControllerAttributes;
using ObneRia.Nop.Framework.Areas.Admin.Helpers;
using ObneRia.Nop.Plugins.PrevNextProduct.Areas.Admin.Extensions;
using ObneRia.Nop.Plugins.PrevNextProduct.Domain;
using Nop.Core;
using Nop.Core.Domain.Cms;
using Nop.Core.Domain.Common;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using System.Linq.Expressions;
using ObneRia.Nop.Plugins.PrevNextProduct.Infrastructure.Constants;
using ObneRia.Nop.Plugins.PrevNextProduct.Areas.Admin.Models;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Areas.Admin.Controllers
{
    /// <summary>
    /// Both actions sit behind the framework's plugin-management authorization attribute, keyed by
    /// the plugin's system name.
    /// </summary>
    [ManagePluginsAdminAuthorize(Plugin.SystemName, false)]
    public class PrevNextProductAdminController : Base7SpikesAdminController
    {
        private readonly WidgetSettings _widgetSettings;
        private readonly IWorkContext _workContext;
        private readonly ISettingService _settingService;
        private readonly ILocalizationService _localizationService;

        #region Constructor

        public PrevNextProductAdminController(
            IWorkContext workContext,
            ILocalizationService localizationService,
            ISettingService settingService,
            WidgetSettings widgetSettings,
            AdminAreaSettings adminAreaSettings)
        {
            _workContext = workContext;
            _widgetSettings = widgetSettings;
            _localizationService = localizationService;
            _settingService = settingService;
        }

        #endregion
        
        public ActionResult Settings()
        {
            // A positive scope selects a single store, and only then are the per-store override
            // flags worked out below.
            int storeScope = this.StoreContext.ActiveStoreScopeConfiguration;
            var prevNextProductSettings = this._settingService.LoadSetting<PrevNextProductSettings>(storeScope);
            
            var prevNextProductSettingsModel = prevNextProductSettings.ToModel();

            prevNextProductSettingsModel.ActiveStoreScopeConfiguration = storeScope;

            // The checkbox shows enabled only when the stored flag is true and the system name is
            // in the active widget list. For example, a stored true with the widget deactivated
            // elsewhere displays as false, and saving that form then stores false.
            prevNextProductSettingsModel.EnablePrevNextProduct = prevNextProductSettingsModel.EnablePrevNextProduct && _widgetSettings.ActiveWidgetSystemNames.Contains(Plugin.SystemName);
            if (storeScope > 0)
            {
                // For a single store, each _OverrideForStore flag is filled from the helper's
                // SettingExists check on the matching property; at other scopes they keep their
                // mapped values.
                var helper = new StoreScopeSettingsHelper<PrevNextProductSettings>(prevNextProductSettings, storeScope, _settingService);

                prevNextProductSettingsModel.EnablePrevNextProduct_OverrideForStore = helper.SettingExists(x => x.EnablePrevNextProduct);
                prevNextProductSettingsModel.EnableProductLooping_OverrideForStore = helper.SettingExists(x => x.EnableProductLooping);
                prevNextProductSettingsModel.ProductTitleLength_OverrideForStore = helper.SettingExists(x => x.ProductTitleLength);
            }

            // Hard-coded to false, in line with the plugin's own IsTrialVersion.
            prevNextProductSettingsModel.IsTrialVersion = false;

            return View(Views.Settings, prevNextProductSettingsModel);
        }
        
        [HttpPost]
        public ActionResult Settings(PrevNextProductSettingsModel prevNextProductSettingsModel)
        {
            // An invalid posted model is dropped: the redirect reloads the stored values and
            // nothing is saved.
            if (!ModelState.IsValid)
            {
                return RedirectToAction("Settings");
            }

            // Enabling adds the system name to the active widgets at most once and persists
            // WidgetSettings. Disabling leaves that list as it is.
            if (prevNextProductSettingsModel.EnablePrevNextProduct)
            {
                // widget should be automatically installed in order to be active
                if (!_widgetSettings.ActiveWidgetSystemNames.Contains(Plugin.SystemName))
                {
                    _widgetSettings.ActiveWidgetSystemNames.Add(Plugin.SystemName);
                    _settingService.SaveSetting(_widgetSettings);
                }
            }

            int storeScope = this.StoreContext.ActiveStoreScopeConfiguration;

            // The helper is built from the posted values mapped back to a settings entity, so each
            // save below takes its value from the form.
            var helper = new StoreScopeSettingsHelper<PrevNextProductSettings>(prevNextProductSettingsModel.ToEntity(), storeScope, _settingService);

            // Each property is saved together with its own override checkbox, so enabling, looping
            // and title length are decided per property for the current scope.
            helper.SaveStoreSetting(prevNextProductSettingsModel.EnablePrevNextProduct_OverrideForStore, x => x.EnablePrevNextProduct);
            helper.SaveStoreSetting(prevNextProductSettingsModel.EnableProductLooping_OverrideForStore, x => x.EnableProductLooping);
            helper.SaveStoreSetting(prevNextProductSettingsModel.ProductTitleLength_OverrideForStore, x => x.ProductTitleLength);
            
            //clearing the settings cache
            this._settingService.ClearCache();

            // The message text comes from a shared localization resource. The redirect then shows
            // the stored values through the GET action, so a browser refresh does not post again.
            SuccessNotification(_localizationService.GetResource("Admin.Configuration.Updated"));

            return RedirectToAction("Settings");
        }
    }
}
