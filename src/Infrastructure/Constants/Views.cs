/*
 * View names used by the admin settings action and the front-end component.
 */
namespace ObneRia.Nop.Plugins.PrevNextProduct.Infrastructure.Constants
{
    public class Views
    {
        public const string Settings = "Settings";
        public const string PrevNextProduct = "PrevNextProduct";
    }
}
