namespace ICP.DAQ.Device
{
	/// <summary>
	/// The name of a protocol call, and the command it sent and the reply it got (null for none).
	/// </summary>
	public class CmdDebug
	{
		public string name;
		public string command;
		public string reply;

		public CmdDebug(string name){
			this.name = name;
		}
	}
}
