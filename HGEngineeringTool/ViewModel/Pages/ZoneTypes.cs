/*
 * Lists three zones as int values, each tagged with an EnumDisplayName string.
 */
using HGEngineeringTool.Utilities.Attributes;

namespace HGEngineeringTool.ViewModel.Pages
{
    /// <summary>
    /// The values are zero-based and one below the zone number, so Zone1 is 0 and Zone3 is 2.
    /// </summary>
    public enum ZoneTypes : int
    {
        /// <summary>
        /// Zone 1.
        /// </summary>
        [EnumDisplayName("ControllerZoneTypeZone1")]
        Zone1 = 0,

        /// <summary>
        /// Zone 2.
        /// </summary>
        [EnumDisplayName("ControllerZoneTypeZone2")]
        Zone2 = 1,

        /// <summary>
        /// Zone 3.
        /// </summary>
        [EnumDisplayName("ControllerZoneTypeZone3")]
        Zone3 = 2,
    }
}
