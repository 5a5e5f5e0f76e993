using System;
using System.Reflection;
using System.Windows.Forms;
using ICP.DAQ.Device;
using LANNOTRA;
using Stubs;
using Xunit;

namespace I7080Tests
{
	// The panel on a CIO opened on the stand-in module, in a shown form, used as a person does
	public class PanelTests : IDisposable
	{
		readonly I7080 module = new I7080();
		readonly Form form = new Form();
		CIO io;
		i7080Ctrl panel;

		void Show(CIO cio){
			io = cio;
			// Two counter channels, set before the panel is constructed, as the host program does.
			io.module.cfCh = 2;
			panel = new i7080Ctrl(io, false);
			form.Controls.Add(panel);
			form.Show();
		}

		/// <summary>
		/// Show alone never calls UpdateTT; the 87K test and the no-module test use Show directly.
		/// </summary>
		void Open(byte tt){
			Show(new CIO(module, 1) { TT = tt });
			panel.UpdateTT(tt);
		}

		T Find<T>(string name) where T : Control {
			// The search is recursive. Indexing [0] throws if no control has the name, so a
			// renamed control fails the test here.
			return (T)panel.Controls.Find(name, true)[0];
		}

		string Text(string name){
			return Find<Control>(name).Text;
		}

		void Type(string name, string text){
			Find<Control>(name).Text = text;
		}

		void Click(string name){
			// Calls the protected OnClick through reflection, so the same helper serves buttons
			// and check boxes.
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<Control>(name), new object[] { EventArgs.Empty });
		}

		public void Dispose(){
			form.Dispose();
		}

		[Fact]
		public void AutoConfigured87KModuleHasItsConfigurationControlsDisabled(){
			// UpdateTT is never called here, so these controls are expected to be disabled by
			// construction alone.
			CIO cio = new CIO(module, 1);
			cio.module.ru87K = true;
			cio.module.autoConfig = true;
			Show(cio);
			foreach(string name in new[] { "cboGateMode", "ckCh0", "ckCh1", "cboSignal0", "cboSignal1", "btnSetCF0", "btnSetCF1", "btnFilter" })
				Assert.False(Find<Control>(name).Enabled, name);
		}

		[Fact]
		public void UpdateTTLoadsTheModuleConfigurationOrDisablesCounterControlsAndReleaseEndsThePanel(){
			// These values differ from the defaults so that loaded text can be told apart. Gate
			// code 0 (low) maps to panel index 2 - 0 = 2, "[2]Low", and level 35 tenths reads as
			// "3.5".
			module.gate = 0;
			module.input = 2;
			module.filter = 1;
			module.level = new uint[] { 8, 35 };
			module.width = new uint[] { 20, 65535 };
			module.preset = new uint[] { 5, 6 };
			module.max = new uint[] { 100, 200 };
			module.status = new uint[] { 1, 0 };
			Open(0x50);
			Assert.Equal("[2]Low", Text("cboGateMode"));
			Assert.Equal("TTL", Text("cboSignal0"));
			Assert.Equal("Photo", Text("cboSignal1"));
			Assert.Equal(new[] { "5", "6", "100", "200" }, new[] { Text("txtPreset0"), Text("txtPreset1"), Text("txtMax0"), Text("txtMax1") });
			Assert.True(Find<CheckBox>("ckCh0").Checked);
			Assert.False(Find<CheckBox>("ckCh1").Checked);
			Assert.True(Find<CheckBox>("ckEnableFilter").Checked);
			Assert.Equal(new[] { "0.8", "3.5", "20", "65535" }, new[] { Text("txtLevelV0"), Text("txtLevelV1"), Text("txtWidth0"), Text("txtWidth1") });
			Assert.Equal(35, Find<TrackBar>("tkVoltage1").Value);
			Assert.Equal(65535, Find<TrackBar>("tkWidth1").Value);

			string[] loaded = { "cboGateMode", "cboSignal0", "cboSignal1", "txtLevelV0", "txtLevelV1", "txtWidth0", "txtWidth1" };
			string[] shown = Array.ConvertAll(loaded, Text);
			// Nothing answers at address 2, so every read fails, and the panel is expected to keep
			// what it shows.
			io.address = 2;
			panel.UpdateTT(0x50);
			Assert.Equal(shown, Array.ConvertAll(loaded, Text));
			Assert.True(Find<CheckBox>("ckEnableFilter").Checked);

			string[] counterOnly = { "cboGateMode", "ckCh0", "ckCh1", "btnClr0", "btnClr1", "btnSetCF0", "btnSetCF1", "ckEnableFilter", "tkWidth0", "tkWidth1" };
			panel.UpdateTT(0x51);
			foreach(string name in counterOnly) Assert.False(Find<Control>(name).Enabled, name);
			panel.UpdateTT(0x50);
			foreach(string name in counterOnly) Assert.True(Find<Control>(name).Enabled, name);

			panel.Release();
			Assert.True(panel.IsDisposed);
		}

		[Fact]
		public void ReadCntShowsEachChannelAs8HexDigits(){
			// FFFFFFFF becomes -1 through the int cast in GetCounter_Freq_CF and must still show
			// as eight hex F's.
			module.count = new uint[] { 0x2A, 0xFFFFFFFF };
			Open(0x50);
			panel.ReadCnt();
			Assert.Equal("0000002A", Text("txtCnt0"));
			Assert.Equal("FFFFFFFF", Text("txtCnt1"));
		}

		[Fact]
		public void GateComboSetsTheModuleGate(){
			Open(0x50);
			// Panel index 1 (high) sends A with 2 - 1 = 1. Index 0 (none) sends 2 - 0 = 2, the
			// module's disabled code.
			Find<ComboBox>("cboGateMode").SelectedIndex = 1;
			Assert.Equal(1u, module.gate);
			Find<ComboBox>("cboGateMode").SelectedIndex = 0;
			Assert.Equal(2u, module.gate);
			Assert.Equal("[0]None", Text("cboGateMode"));
		}

		[Fact]
		public void ClearResetsThatChannelsCountToItsPreset(){
			// $6 resets only channel 1's count, from 200 to its preset 9.
			module.preset = new uint[] { 7, 9 };
			module.count = new uint[] { 100, 200 };
			Open(0x50);
			Click("btnClr1");
			Assert.Equal(new uint[] { 100, 9 }, module.count);
		}

		[Fact]
		public void SetWritesThatChannelsPresetAndMax(){
			Open(0x50);
			Type("txtPreset0", "1000");
			Type("txtMax0", "5000");
			Click("btnSetCF0");
			Assert.Equal(new uint[] { 1000, 0 }, module.preset);
			Assert.Equal(new uint[] { 5000, 0xFFFFFFFF }, module.max);
			// An empty text and a non-numeric text are expected to write nothing.
			Type("txtPreset0", "");
			Type("txtMax0", "x");
			Click("btnSetCF0");
			Assert.Equal(new uint[] { 1000, 0 }, module.preset);
			Assert.Equal(new uint[] { 5000, 0xFFFFFFFF }, module.max);
		}

		[Fact]
		public void ChannelCheckboxStartsOrStopsThatCounter(){
			Open(0x50);
			Click("ckCh1");
			Assert.Equal(new uint[] { 1, 0 }, module.status);
			Assert.False(Find<CheckBox>("ckCh1").Checked);
			Click("ckCh1");
			Assert.Equal(new uint[] { 1, 1 }, module.status);
		}

		[Fact]
		public void InputSignalCombosSetTheModuleInputMode(){
			Open(0x50);
			ComboBox ch0 = Find<ComboBox>("cboSignal0"), ch1 = Find<ComboBox>("cboSignal1");
			// Expected codes for the (channel 0, channel 1) indices: (1,0) gives 3, (1,1) gives 1,
			// (0,1) gives 2, and (0,0) gives 0.
			ch0.SelectedIndex = 1;
			Assert.Equal(3u, module.input);
			ch1.SelectedIndex = 1;
			Assert.Equal(1u, module.input);
			ch0.SelectedIndex = 0;
			Assert.Equal(2u, module.input);
			ch1.SelectedIndex = 0;
			Assert.Equal(0u, module.input);
		}

		[Fact]
		public void SetFiltersWritesLevelsAndWidthsOnlyLevelsInFrequencyMode(){
			Open(0x50);
			Find<TrackBar>("tkVoltage0").Value = 12;
			Find<TrackBar>("tkWidth0").Value = 500;
			Assert.Equal("1.2", Text("txtLevelV0"));
			Assert.Equal("500", Text("txtWidth0"));
			Type("txtLevelV1", "2.3");
			Type("txtWidth1", "65535");
			Click("btnFilter");
			// 2.3 V becomes Math.Round(23.0), sent as "23", and is stored as 23 tenths.
			Assert.Equal(new uint[] { 12, 23 }, module.level);
			Assert.Equal(new uint[] { 500, 65535 }, module.width);
			Assert.Equal(23, Find<TrackBar>("tkVoltage1").Value);
			Assert.Equal("2.3", Text("txtLevelV1"));
			Type("txtLevelV0", "");
			Type("txtWidth1", "x");
			Click("btnFilter");
			Assert.Equal(new[] { "1.2", "65535" }, new[] { Text("txtLevelV0"), Text("txtWidth1") });

			// In frequency mode, level 0 is expected to be written as 30 while the widths stay at
			// 500 and 65535.
			io.TT = 0x51;
			panel.UpdateTT(0x51);
			Type("txtLevelV0", "3.0");
			Type("txtWidth0", "100");
			Click("btnFilter");
			Assert.Equal(new uint[] { 30, 23 }, module.level);
			Assert.Equal(new uint[] { 500, 65535 }, module.width);
		}

		[Fact]
		public void EnableFilterSwitchesTheModuleFilter(){
			Open(0x50);
			Click("ckEnableFilter");
			Assert.Equal(1u, module.filter);
			Click("ckEnableFilter");
			Assert.Equal(0u, module.filter);
		}

		[Fact]
		public void RefusedLevelLeavesTheModuleAsItWasAndThePanelShowsItsValue(){
			Open(0x50);
			Type("txtLevelV1", "6.0");
			Click("btnFilter");
			Assert.Equal(new uint[] { 8, 24 }, module.level);
			Assert.Equal("2.4", Text("txtLevelV1"));
		}

		[Fact]
		public void NoModuleAtTheAddressLeavesReadCntBoxesAsTheyWere(){
			// At address 2, Read returns 0, so ReadByte gives -1 and Exchange returns null.
			Show(new CIO(module, 2) { TT = 0x50 });
			Type("txtCnt0", "0000002A");
			panel.ReadCnt();
			Assert.Equal("0000002A", Text("txtCnt0"));
			Assert.Equal("", Text("txtCnt1"));
		}
	}
}
