/*
 * Converts between the stored settings entity and the admin view model in both directions. Both
 * conversions go through the framework's MapTo, using the map created in DependancyRegister.
 */
using ObneRia.Nop.Plugins.PrevNextProduct.Areas.Admin.Models;
using ObneRia.Nop.Framework.AutoMapper;
using ObneRia.Nop.Plugins.PrevNextProduct.Domain;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Areas.Admin.Extensions
{
    public static class MappingExtensions
    {
        #region Methods

        public static PrevNextProductSettingsModel ToModel(this PrevNextProductSettings prevNextProductSettings)
        {
            return prevNextProductSettings.MapTo<PrevNextProductSettings, PrevNextProductSettingsModel>();
        }

        /// <summary>
        /// Used by the POST settings action to rebuild a settings entity from the form values
        /// before saving.
        /// </summary>
        public static PrevNextProductSettings ToEntity(this PrevNextProductSettingsModel prevNextProductSettingsModel)
        {
            return prevNextProductSettingsModel.MapTo<PrevNextProductSettingsModel, PrevNextProductSettings>();
        }

        #endregion
    }
}
