/*
 * Serves as a base for the plug-ins' route providers. When built with hasAdminRoutes set, it maps
 * one conventional route in the admin area, named by the subclass's PluginSystemName; otherwise
 * registration adds no route.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Nop.Web.Framework;
using Nop.Web.Framework.Mvc.Routing;

namespace ObneRia.Nop.Framework.Routing
{
    public abstract class BaseRouteProvider : IRouteProvider
    {
        private readonly bool _hasAdminRoutes;

        protected BaseRouteProvider(bool hasAdminRoutes)
        {
            this._hasAdminRoutes = hasAdminRoutes;
        }

        protected abstract string PluginSystemName { get; }

        /// <summary>
        /// Maps Admin/{controller}/{action} in the admin area, named after the plug-in.
        /// </summary>
        public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
        {
            if (this._hasAdminRoutes)
            {
                // For example, Admin/Settings/Edit reaches the Edit action of a Settings
                // controller in the admin area.
                endpointRouteBuilder.MapAreaControllerRoute(this.PluginSystemName, AreaNames.Admin, "Admin/{controller}/{action}");
            }
        }
    }
}
