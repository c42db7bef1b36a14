/*
 * Three size choices, numbered 0 to 2 from Small to Big.
 */
namespace CommonUI.UserControls.DeviceTree
{
	public enum DisplayLightingSize
	{
		Small,
		Medium,
		Big,
	}
}
