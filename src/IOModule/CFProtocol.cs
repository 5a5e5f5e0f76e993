using System;
using System.Globalization;
using ICP.DAQ.Device;

namespace IOModule
{
	/// <summary>
	/// The DCON commands of a counter/frequency module (I-7080). Each call records its exchange in cmd and
	/// returns 0 when the module did it; on a refusal (?AA), no reply or a malformed reply it returns 1
	/// and leaves its ref argument as it was.
	/// </summary>
	public class CFProtocol
	{
		// As max of Get: a value of 8 hex digits
		private const uint Hex8 = uint.MaxValue;

		// Sends lead, address and rest, and returns the data of a valid reply from that address, else null.
		private static string Send(CIO io, ref CmdDebug cmd, char lead, string rest){
			string aa = io.address.ToString("X2");
			string valid = lead == '#' ? ">" : "!" + aa;
			cmd.command = lead + aa + rest;
			cmd.reply = io.Exchange(cmd.command);
			if(cmd.reply == null || !cmd.reply.StartsWith(valid, StringComparison.Ordinal)) return null;
			return cmd.reply.Substring(valid.Length);
		}

		private static short Set(CIO io, ref CmdDebug cmd, char lead, string rest){
			return (short)(Send(io, ref cmd, lead, rest) == "" ? 0 : 1);
		}

		// Reads a value of 8 hex digits (max Hex8), or of as many decimal digits as max has, from min to max.
		private static short Get(CIO io, ref CmdDebug cmd, char lead, string rest, uint min, uint max, ref uint value){
			string data = Send(io, ref cmd, lead, rest);
			bool hex = max == Hex8;
			uint parsed;
			if(data == null || data.Length != (hex ? 8 : max.ToString().Length)
			   || !uint.TryParse(data, hex ? NumberStyles.AllowHexSpecifier : NumberStyles.None, CultureInfo.InvariantCulture, out parsed)
			   || parsed < min || parsed > max) return 1;
			value = parsed;
			return 0;
		}

		// Index 1 of a filter call is the high level, 0 the low level.
		private static string Level(short level){
			return level == 1 ? "H" : "L";
		}

		// The fourth argument is the panel's; the command takes none.
		public static short GetCounter_Freq_CF(CIO io, ref CmdDebug cmd, short ch, short unused, ref int data){
			uint value = 0;
			short ret = Get(io, ref cmd, '#', ch.ToString(), 0, Hex8, ref value);
			if(ret == 0) data = (int)value;
			return ret;
		}

		// The panel numbers the gate 0 none, 1 high, 2 low; the module 0 low, 1 high, 2 disabled.
		public static short GetGateMode_CF(CIO io, ref CmdDebug cmd, ref short mode){
			uint code = 0;
			short ret = Get(io, ref cmd, '$', "A", 0, 2, ref code);
			if(ret == 0) mode = (short)(2 - code);
			return ret;
		}

		public static short SetGateMode_CF(CIO io, ref CmdDebug cmd, short mode){
			return Set(io, ref cmd, '$', "A" + (2 - mode));
		}

		public static short ClearCounter_CF(CIO io, ref CmdDebug cmd, short ch){
			return Set(io, ref cmd, '$', "6" + ch);
		}

		public static short GetPresetCounterValue_CF(CIO io, ref CmdDebug cmd, short ch, ref uint preset){
			return Get(io, ref cmd, '@', "G" + ch, 0, Hex8, ref preset);
		}

		public static short SetPresetCounterValue_CF(CIO io, ref CmdDebug cmd, short ch, uint preset){
			return Set(io, ref cmd, '@', "P" + ch + preset.ToString("X8"));
		}

		public static short GetMaxCounter_CF(CIO io, ref CmdDebug cmd, short ch, ref uint max){
			return Get(io, ref cmd, '$', "3" + ch, 0, Hex8, ref max);
		}

		public static short SetMaxCounter_CF(CIO io, ref CmdDebug cmd, short ch, uint max){
			return Set(io, ref cmd, '$', "3" + ch + max.ToString("X8"));
		}

		public static short GetCounterStatus_CF(CIO io, ref CmdDebug cmd, short ch, ref short status){
			uint value = 0;
			short ret = Get(io, ref cmd, '$', "5" + ch, 0, 1, ref value);
			if(ret == 0) status = (short)value;
			return ret;
		}

		public static short SetCounterStatus_CF(CIO io, ref CmdDebug cmd, short ch, short status){
			return Set(io, ref cmd, '$', "5" + ch + status);
		}

		// The input mode covers both channels; ch is the panel's and the command takes none.
		public static short GetInputSignalMode_CF(CIO io, ref CmdDebug cmd, short ch, ref short mode){
			uint value = 0;
			short ret = Get(io, ref cmd, '$', "B", 0, 3, ref value);
			if(ret == 0) mode = (short)value;
			return ret;
		}

		public static short SetInputSignalMode_CF(CIO io, ref CmdDebug cmd, short ch, short mode){
			return Set(io, ref cmd, '$', "B" + mode);
		}

		public static short GetFilterStatus_CF(CIO io, ref CmdDebug cmd, ref short status){
			uint value = 0;
			short ret = Get(io, ref cmd, '$', "4", 0, 1, ref value);
			if(ret == 0) status = (short)value;
			return ret;
		}

		public static short SetFilterStatus_CF(CIO io, ref CmdDebug cmd, short status){
			return Set(io, ref cmd, '$', "4" + status);
		}

		public static short GetTriggerLevelVolt_CF(CIO io, ref CmdDebug cmd, short level, ref float volts){
			uint tenths = 0;
			short ret = Get(io, ref cmd, '$', "1" + Level(level), 0, 50, ref tenths);
			if(ret == 0) volts = tenths / 10f;
			return ret;
		}

		public static short SetTriggerLevelVolt_CF(CIO io, ref CmdDebug cmd, short level, float volts){
			return Set(io, ref cmd, '$', "1" + Level(level) + Math.Round(volts * 10.0).ToString("00"));
		}

		public static short GetMinSignalWidth_CF(CIO io, ref CmdDebug cmd, short level, ref uint us){
			return Get(io, ref cmd, '$', "0" + Level(level), 2, 65535, ref us);
		}

		public static short SetMinSignalWidth_CF(CIO io, ref CmdDebug cmd, short level, uint us){
			return Set(io, ref cmd, '$', "0" + Level(level) + us.ToString("00000"));
		}
	}
}
