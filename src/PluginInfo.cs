/*
 * Holds the plugin's version string as a compile-time constant.
 */
namespace MerchantTracker
{
    internal static class PluginInfo
    {
        /// <summary>
        /// Same value as MerchantTrackerPlugin.ModVersion, which the BepInPlugin attribute uses.
        /// </summary>
        public const string Version = "1.0.0";
    }
}
