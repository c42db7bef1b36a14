namespace CommonUI.UserControls.DeviceTree
{
	public enum DeviceTreeItemTypes
	{
		/// <summary>
		/// Zero is the default value when no type has been set.
		/// </summary>
		Unknown = 0,
		Parent = 1,
		Child = 2,
		MonitoringObject = 3,
		// Names the application uses: a controller is a parent entry, a device under it a child.
		Controller = Parent,
		Device = Child,
	}
}
