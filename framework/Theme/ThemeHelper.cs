using Nop.Core.Infrastructure;
using Nop.Web.Framework.Themes;

namespace ObneRia.Nop.Framework.Theme
{
    public static class ThemeHelper
    {
        /// <summary>
        /// The theme that the plug-in's widget renders for: the store's working theme.
        /// </summary>
        public static string GetPluginTheme(string pluginSystemName)
        {
            return EngineContext.Current.Resolve<IThemeContext>().WorkingThemeName;
        }
    }
}
