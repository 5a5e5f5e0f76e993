using System;
using System.Windows.Forms;
using ICP.DAQ.Device;
using LANNOTRA;
using Stubs;

// The host's part: the I-7080 panel on the stand-in module at address 01, read once a second.
// The first argument is the module's type code in hex: 50 counter mode (the default) or 51 frequency mode.
static class Program
{
	[STAThread]
	static void Main(string[] args){
		byte tt = args.Length > 0 ? Convert.ToByte(args[0], 16) : (byte)0x50;
		CIO io = new CIO(new I7080 { type = tt }, 1) { TT = tt };
		io.module.cfCh = 2;
		i7080Ctrl panel = new i7080Ctrl(io, false) { FrequencyMode = tt == 0x51 };
		Form form = new Form { Text = panel.assemName + " " + panel.assemVer, ClientSize = panel.Size };
		form.Controls.Add(panel);
		panel.UpdateTT(tt);
		Timer timer = new Timer { Interval = 1000 };
		timer.Tick += delegate { panel.ReadCnt(); };
		timer.Start();
		form.FormClosed += delegate { timer.Stop(); panel.Release(); };
		Application.Run(form);
	}
}
