using System;
using System.IO;
using System.Text;

namespace ICP.DAQ.Device
{
	/// <summary>
	/// What a panel needs to know of a module: its counter channels and how it is configured.
	/// </summary>
	public class CModule
	{
		public int cfCh;
		public bool ru87K;
		public bool autoConfig;
	}

	/// <summary>
	/// One module on a DCON line: the line (in a host, a serial port's BaseStream), the module's address and type code.
	/// </summary>
	public class CIO
	{
		public Stream line;
		public byte address;
		public byte TT;
		public CModule module = new CModule();

		public CIO(Stream line, byte address){
			this.line = line;
			this.address = address;
		}

		/// <summary>
		/// Sends a command and returns the reply without its carriage return, or null when the module does not answer.
		/// </summary>
		public string Exchange(string command){
			byte[] bytes = Encoding.ASCII.GetBytes(command + "\r");
			line.Write(bytes, 0, bytes.Length);
			StringBuilder reply = new StringBuilder();
			try{
				for(int b = line.ReadByte(); b >= 0; b = line.ReadByte()){
					if(b == '\r') return reply.ToString();
					reply.Append((char)b);
				}
			}catch(TimeoutException){
			}
			return null;
		}
	}
}
