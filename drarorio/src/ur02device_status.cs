namespace drarorio
{
	/// <summary>
	/// State of a UR02 device (devices.device_status), from least to most connected.
	/// </summary>
	public enum ur02device_status
	{
		uds_autonomy = 0,
		uds_in_the_LOS = 1,
		uds_reception_of_navigation_data = 2
	}
}
