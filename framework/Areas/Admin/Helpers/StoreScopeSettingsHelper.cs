using System;
using System.Linq.Expressions;
using Nop.Core.Configuration;
using Nop.Services.Configuration;

namespace ObneRia.Nop.Framework.Areas.Admin.Helpers
{
    /// <summary>
    /// Reads and writes single settings for the active store scope (0 is all stores).
    /// </summary>
    public class StoreScopeSettingsHelper<T> where T : ISettings
    {
        private readonly T _settings;
        private readonly int _storeScope;
        private readonly ISettingService _settingService;

        public StoreScopeSettingsHelper(T settings, int storeScope, ISettingService settingService)
        {
            this._settings = settings;
            this._storeScope = storeScope;
            this._settingService = settingService;
        }

        public bool SettingExists<TPropType>(Expression<Func<T, TPropType>> keySelector)
        {
            return this._settingService.SettingExists(this._settings, keySelector, this._storeScope);
        }

        /// <summary>
        /// Saves the value for the scope when it is overridden or the scope is all stores; else
        /// deletes the store's value. The caller clears the settings cache.
        /// </summary>
        public void SaveStoreSetting<TPropType>(bool overrideForStore, Expression<Func<T, TPropType>> keySelector)
        {
            if (overrideForStore || this._storeScope == 0)
            {
                this._settingService.SaveSetting(this._settings, keySelector, this._storeScope, false);
            }
            else
            {
                this._settingService.DeleteSetting(this._settings, keySelector, this._storeScope);
            }
        }
    }
}
