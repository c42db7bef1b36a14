namespace CommonUI.UserControls.DeviceTree
{
	/// <summary>
	/// 表示ダイアログ用
	/// </summary>
	public enum DisplayStates
	{
		/// <summary>
		/// Zero is the default value of this enum.
		/// </summary>
		Non	=  0,
		Off	=  1,
		Normal		=  2,
		Warrning	=  3,
		Error		=  4,
		Notification=  5,
		Event       =  6,
		Disable     =  7,
		Success     =  8,
		// Spellings the application uses for the two values above.
		None        =  Non,
		Warning     =  Warrning,
	}
}
