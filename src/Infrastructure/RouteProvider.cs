/*
 * Route registration comes from the base provider, set up with the plugin's system name and a true
 * constructor flag.
 */
using ObneRia.Nop.Framework.Routing;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Infrastructure
{
    public class RouteProvider : BaseRouteProvider
    {
        public RouteProvider() : base(true)
        {
        }

        protected override string PluginSystemName => Constants.Plugin.SystemName;
    }
}
