// Stand-in for the I-7080 counter/frequency module, a device that is not rebuilt here: a Stream that a CIO
// can be opened on. It answers the DCON commands that the panel uses from its own state, answers ?AA to a
// value out of range, and stays silent for another address or a command it does not know.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Stubs
{
	public class I7080 : Stream
	{
		public byte address = 1;
		public byte type = 0x50;
		public uint gate = 2, input = 0, filter = 0;
		// Index 0 is the low level, 1 the high level; levels in tenths of a volt, widths in µs
		public uint[] level = {8, 24}, width = {2, 2};
		public uint[] preset = {0, 0}, max = {0xFFFFFFFF, 0xFFFFFFFF}, status = {1, 1}, count = {0, 0};

		private StringBuilder command = new StringBuilder();
		private Queue<byte> replies = new Queue<byte>();

		private string Answer(string text){
			string aa = address.ToString("X2");
			if(text.Length < 4 || text.Substring(1, 2) != aa) return null;
			string op = text[0] + text.Substring(3, 1), rest = text.Substring(4);
			string arg = rest.Length > 0 ? rest.Substring(1) : "";
			int ch = rest.Length > 0 ? "01".IndexOf(rest[0]) : -1, hl = rest.Length > 0 ? "LH".IndexOf(rest[0]) : -1;
			string reply = null;
			switch(op){
				case "#0": case "#1": return rest == "" ? ">" + count[op[1] - '0'].ToString("X8") : null;
				case "$A": reply = Register(ref gate, rest, 1, 0, 2); break;
				case "$B": reply = Register(ref input, rest, 1, 0, 3); break;
				case "$4": reply = Register(ref filter, rest, 1, 0, 1); break;
				case "$0": if(hl >= 0) reply = Register(ref width[hl], arg, 5, 2, 65535); break;
				case "$1": if(hl >= 0) reply = Register(ref level[hl], arg, 2, 0, 50); break;
				case "$3": if(ch >= 0) reply = Register(ref max[ch], arg, 8, 0, uint.MaxValue); break;
				case "$5": if(ch >= 0) reply = Register(ref status[ch], arg, 1, 0, 1); break;
				case "@G": if(ch >= 0 && arg == "") reply = Register(ref preset[ch], arg, 8, 0, uint.MaxValue); break;
				case "@P": if(ch >= 0 && arg != "") reply = Register(ref preset[ch], arg, 8, 0, uint.MaxValue); break;
				case "$6": if(ch >= 0 && arg == ""){ count[ch] = preset[ch]; reply = ""; } break;
			}
			if(reply == null) return null;
			return reply == "?" ? "?" + aa : "!" + aa + reply;
		}

		// Reads a value (no argument) or writes one of its digits (8 are hex); "?" for a value out of min..max, null for a malformed one
		private static string Register(ref uint value, string arg, int digits, uint min, uint max){
			bool hex = digits == 8;
			uint written;
			if(arg == "") return value.ToString(hex ? "X8" : "D" + digits);
			if(arg.Length != digits || !uint.TryParse(arg, hex ? NumberStyles.AllowHexSpecifier : NumberStyles.None, CultureInfo.InvariantCulture, out written)) return null;
			if(written < min || written > max) return "?";
			value = written;
			return "";
		}

		public override void Write(byte[] buffer, int offset, int length){
			for(int i = offset; i < offset + length; i++){
				if(buffer[i] != '\r'){
					command.Append((char)buffer[i]);
					continue;
				}
				string reply = Answer(command.ToString());
				command.Clear();
				if(reply != null) foreach(byte b in Encoding.ASCII.GetBytes(reply + "\r")) replies.Enqueue(b);
			}
		}

		// Returns 0 when the module has nothing more to say
		public override int Read(byte[] buffer, int offset, int length){
			int n = 0;
			while(n < length && replies.Count > 0) buffer[offset + n++] = replies.Dequeue();
			return n;
		}

		public override bool CanRead { get { return true; } }
		public override bool CanWrite { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public override void Flush(){}
		public override long Seek(long offset, SeekOrigin origin){ throw new NotSupportedException(); }
		public override void SetLength(long value){ throw new NotSupportedException(); }
	}
}
