/*
 * Plugin settings loaded per store scope through the setting service: the on/off switch,
 * wrap-around at the list ends, and the maximum displayed title length.
 */
using Nop.Core.Configuration;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Domain
{
    public class PrevNextProductSettings : ISettings
    {
        public bool EnablePrevNextProduct { get; set; }
        public bool EnableProductLooping { get; set; }
        public int ProductTitleLength { get; set; }
    }
}
