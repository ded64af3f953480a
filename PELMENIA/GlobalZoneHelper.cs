namespace PELMENIA
{
    /// <summary>
    /// Global zone helper.
    /// </summary>
    public static class GlobalZoneHelper
    {
        /// <summary>
        /// Static instance of the ZoneHelper class.
        /// </summary>
        public static ZoneHelper zoneHelper;
    }
}
