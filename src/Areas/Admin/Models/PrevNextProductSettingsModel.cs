/*
 * Holds the admin settings form. It carries the three stored settings with localized labels, one
 * override flag per setting for the selected store, the store scope and a trial flag.
 */
using Nop.Web.Framework;
using Nop.Web.Framework.Mvc.ModelBinding;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Areas.Admin.Models
{
    public class PrevNextProductSettingsModel
    {
        public bool IsTrialVersion { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.PrevNextProduct.Admin.Settings.Enabled")]
        public bool EnablePrevNextProduct { get; set; }

        public bool EnablePrevNextProduct_OverrideForStore { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.PrevNextProduct.Admin.Settings.EnableProductLooping")]
        public bool EnableProductLooping { get; set; }

        public bool EnableProductLooping_OverrideForStore { get; set; }

        [NopResourceDisplayName("ObneRia.Plugins.PrevNextProduct.Admin.Settings.ProductTitleLength")]
        public int ProductTitleLength { get; set; }

        public bool ProductTitleLength_OverrideForStore { get; set; }

        /// <summary>
        /// Set by the GET action to the store scope the settings were loaded for.
        /// </summary>
        public int ActiveStoreScopeConfiguration { get; set; }
    }
}
