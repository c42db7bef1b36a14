using HGEngineeringTool.Utilities.Attributes;

namespace HGEngineeringTool.ViewModel.Items
{
    /// <summary>
    /// Enumeration for sensor type
    /// </summary>
    public enum SensorTypes : byte
    {
        /// <summary>
        /// Parent sensor
        /// </summary>
        [EnumDisplayName("ControllerControllerTypesParent")]
        Parent = 0,

        /// <summary>
        /// Child sensor
        /// </summary>
        [EnumDisplayName("ControllerControllerTypesChild")]
        Child = 1,
    }
}
