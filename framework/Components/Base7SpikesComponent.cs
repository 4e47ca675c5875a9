using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Nop.Services.Localization;
using Nop.Services.Seo;

namespace ObneRia.Nop.Framework.Components
{
    /// <summary>
    /// Base of the plug-ins' view components, with the services that they all use.
    /// </summary>
    public abstract class Base7SpikesComponent : ViewComponent
    {
        protected ILocalizationService LocalizationService => this.HttpContext.RequestServices.GetRequiredService<ILocalizationService>();

        protected IUrlRecordService UrlRecordService => this.HttpContext.RequestServices.GetRequiredService<IUrlRecordService>();
    }
}
