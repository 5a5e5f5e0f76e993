namespace ICP.DAQ.Device
{
	/// <summary>
	/// A module's configuration kept for offline use.
	/// </summary>
	public struct AutoConfigStruct
	{
	}
}
