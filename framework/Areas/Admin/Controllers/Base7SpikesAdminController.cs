using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Web.Framework;

namespace ObneRia.Nop.Framework.Areas.Admin.Controllers
{
    /// <summary>
    /// Base of the plug-ins' admin controllers, in the admin area.
    /// </summary>
    [Area(AreaNames.Admin)]
    public abstract class Base7SpikesAdminController : Controller
    {
        /// <summary>
        /// TempData key under which the success message waits for the next page.
        /// </summary>
        public const string SuccessNotificationKey = "SuccessNotification";

        protected IStoreContext StoreContext => this.HttpContext.RequestServices.GetRequiredService<IStoreContext>();

        protected void SuccessNotification(string message)
        {
            this.TempData[SuccessNotificationKey] = message;
        }
    }
}
