/*
 * Enumerates two style kinds, Device (0) and ComPort (1), as int values.
 */
namespace HGEngineeringTool.ViewModel.Items
{
    public enum StyleType : int
    {
        Device = 0,
        ComPort = 1
    }
}
