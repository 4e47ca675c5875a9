namespace ObneRia.Nop.Framework.Plugin
{
    public class MenuItem7Spikes
    {
        /// <summary>
        /// Resource name of the item's title.
        /// </summary>
        public string SubMenuName { get; set; }

        /// <summary>
        /// Path below the store's Admin/ folder.
        /// </summary>
        public string SubMenuRelativePath { get; set; }
    }
}
