/*
 * Shows and edits the counter settings of a two-channel module in a WinForms user control, sending
 * every device read and write through CFProtocol with the shared CIO handle. LoadCntConfig pulls
 * gate mode, input signal mode, preset and max values, enable status, filter switch, trigger
 * voltages and minimum widths into the controls, then sets activated. Most event handlers act only
 * while activated is true; they write one setting and then read it back, so the controls show what
 * the device holds. The channel a button, box or combo acts on comes from its Tag string. When
 * gIO.TT is 0x51, gate, clear, preset, max, enable and width commands are skipped, and UpdateTT
 * enables or disables controls to match.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using ICP.DAQ.Device;
using IOModule;

namespace LANNOTRA
{
	/// <summary>
	/// Summary description for i7080Ctrl.
	/// </summary>
	public class i7080Ctrl : System.Windows.Forms.UserControl
	{		
		private System.Windows.Forms.TextBox txtCnt0;
		private System.Windows.Forms.CheckBox ckCh0;
		private System.Windows.Forms.Button btnClr0;
		private System.Windows.Forms.ComboBox cboSignal0;
		private System.Windows.Forms.TextBox txtMax0;
		private System.Windows.Forms.TextBox txtPreset0;
		private System.Windows.Forms.Button btnSetCF0;
		private System.Windows.Forms.Button btnSetCF1;
		private System.Windows.Forms.TextBox txtPreset1;
		private System.Windows.Forms.TextBox txtMax1;
		private System.Windows.Forms.ComboBox cboSignal1;
		private System.Windows.Forms.Button btnClr1;
		private System.Windows.Forms.CheckBox ckCh1;
		private System.Windows.Forms.TextBox txtCnt1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TrackBar tkWidth1;
		private System.Windows.Forms.TrackBar tkWidth0;
		private System.Windows.Forms.TrackBar tkVoltage1;
		private System.Windows.Forms.TrackBar tkVoltage0;
		private System.Windows.Forms.CheckBox ckEnableFilter;
		private System.Windows.Forms.Button btnFilter;
		private System.Windows.Forms.TextBox txtWidth1;
		private System.Windows.Forms.TextBox txtWidth0;
		private System.Windows.Forms.TextBox txtLevelV1;
		private System.Windows.Forms.TextBox txtLevelV0;
		private System.Windows.Forms.Label lbLoWidth;
		private System.Windows.Forms.Label lbHiWidth;
		private System.Windows.Forms.Label lbLoLevel;
		private System.Windows.Forms.Label lbHiLevel;
		private System.Windows.Forms.ComboBox cboGateMode;
		private System.Windows.Forms.Label lbGateMode;
		private System.Windows.Forms.Label lbSignal;
		private System.Windows.Forms.Label lbPreset;
		private System.Windows.Forms.Label lbMax;
		private System.Windows.Forms.Label lbCntValue;
		private System.Windows.Forms.Label lbV0;
		private System.Windows.Forms.Label lbUs1;
		private System.Windows.Forms.Label lbUs0;
		private System.Windows.Forms.Label lbV1;
		private System.Windows.Forms.Label lbCH0;
		private System.Windows.Forms.Label lbCH1;
	
		/// <summary>
		/// Device handle passed to every CFProtocol call; module.cfCh gives the channel count used
		/// for loops and for sizing enBit.
		/// </summary>
		private CIO gIO;
		/// <summary>
		/// One byte per channel holding the last enable flag read by GetCntStatus. The per-channel
		/// control arrays hold two entries, so channel loops assume cfCh is at most 2.
		/// </summary>
		private byte[] enBit;
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtCnt0 = new System.Windows.Forms.TextBox();
			this.ckCh0 = new System.Windows.Forms.CheckBox();
			this.btnClr0 = new System.Windows.Forms.Button();
			this.cboSignal0 = new System.Windows.Forms.ComboBox();
			this.txtMax0 = new System.Windows.Forms.TextBox();
			this.txtPreset0 = new System.Windows.Forms.TextBox();
			this.btnSetCF0 = new System.Windows.Forms.Button();
			this.btnSetCF1 = new System.Windows.Forms.Button();
			this.txtPreset1 = new System.Windows.Forms.TextBox();
			this.txtMax1 = new System.Windows.Forms.TextBox();
			this.cboSignal1 = new System.Windows.Forms.ComboBox();
			this.btnClr1 = new System.Windows.Forms.Button();
			this.ckCh1 = new System.Windows.Forms.CheckBox();
			this.txtCnt1 = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lbUs1 = new System.Windows.Forms.Label();
			this.lbUs0 = new System.Windows.Forms.Label();
			this.lbV1 = new System.Windows.Forms.Label();
			this.lbV0 = new System.Windows.Forms.Label();
			this.lbLoWidth = new System.Windows.Forms.Label();
			this.lbHiWidth = new System.Windows.Forms.Label();
			this.lbLoLevel = new System.Windows.Forms.Label();
			this.lbHiLevel = new System.Windows.Forms.Label();
			this.ckEnableFilter = new System.Windows.Forms.CheckBox();
			this.btnFilter = new System.Windows.Forms.Button();
			this.txtWidth1 = new System.Windows.Forms.TextBox();
			this.txtWidth0 = new System.Windows.Forms.TextBox();
			this.txtLevelV1 = new System.Windows.Forms.TextBox();
			this.txtLevelV0 = new System.Windows.Forms.TextBox();
			this.tkWidth1 = new System.Windows.Forms.TrackBar();
			this.tkWidth0 = new System.Windows.Forms.TrackBar();
			this.tkVoltage1 = new System.Windows.Forms.TrackBar();
			this.tkVoltage0 = new System.Windows.Forms.TrackBar();
			this.cboGateMode = new System.Windows.Forms.ComboBox();
			this.lbGateMode = new System.Windows.Forms.Label();
			this.lbSignal = new System.Windows.Forms.Label();
			this.lbPreset = new System.Windows.Forms.Label();
			this.lbMax = new System.Windows.Forms.Label();
			this.lbCntValue = new System.Windows.Forms.Label();
			this.lbCH0 = new System.Windows.Forms.Label();
			this.lbCH1 = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtCnt0
			// 
			this.txtCnt0.Location = new System.Drawing.Point(147, 72);
			this.txtCnt0.Name = "txtCnt0";
			this.txtCnt0.Size = new System.Drawing.Size(74, 23);
			this.txtCnt0.TabIndex = 1;
			this.txtCnt0.Tag = "0";
			// 
			// ckCh0
			// 
			this.ckCh0.Location = new System.Drawing.Point(4, 75);
			this.ckCh0.Name = "ckCh0";
			this.ckCh0.Size = new System.Drawing.Size(63, 19);
			this.ckCh0.TabIndex = 2;
			this.ckCh0.Tag = "0";
			this.ckCh0.Text = "CH:0";
			this.ckCh0.Click += new System.EventHandler(this.EnableCounterStatus);
			// 
			// btnClr0
			// 
			this.btnClr0.Location = new System.Drawing.Point(227, 72);
			this.btnClr0.Name = "btnClr0";
			this.btnClr0.Size = new System.Drawing.Size(57, 22);
			this.btnClr0.TabIndex = 3;
			this.btnClr0.Tag = "0";
			this.btnClr0.Text = "Clear";
			this.btnClr0.Click += new System.EventHandler(this.ClearCntVal);
			// 
			// cboSignal0
			// 
			this.cboSignal0.Items.AddRange(new object[] {
															"TTL",
															"Photo"});
			this.cboSignal0.Location = new System.Drawing.Point(64, 71);
			this.cboSignal0.Name = "cboSignal0";
			this.cboSignal0.Size = new System.Drawing.Size(74, 23);
			this.cboSignal0.TabIndex = 4;
			this.cboSignal0.Tag = "0";
			this.cboSignal0.SelectedIndexChanged += new System.EventHandler(this.ConfigInputSignal);
			// 
			// txtMax0
			// 
			this.txtMax0.Location = new System.Drawing.Point(147, 174);
			this.txtMax0.Name = "txtMax0";
			this.txtMax0.Size = new System.Drawing.Size(74, 23);
			this.txtMax0.TabIndex = 5;
			// 
			// txtPreset0
			// 
			this.txtPreset0.Location = new System.Drawing.Point(64, 174);
			this.txtPreset0.Name = "txtPreset0";
			this.txtPreset0.Size = new System.Drawing.Size(74, 23);
			this.txtPreset0.TabIndex = 6;
			// 
			// btnSetCF0
			// 
			this.btnSetCF0.Location = new System.Drawing.Point(227, 174);
			this.btnSetCF0.Name = "btnSetCF0";
			this.btnSetCF0.Size = new System.Drawing.Size(57, 25);
			this.btnSetCF0.TabIndex = 7;
			this.btnSetCF0.Tag = "0";
			this.btnSetCF0.Text = "Set";
			this.btnSetCF0.Click += new System.EventHandler(this.SetCntConfig);
			// 
			// btnSetCF1
			// 
			this.btnSetCF1.Location = new System.Drawing.Point(227, 205);
			this.btnSetCF1.Name = "btnSetCF1";
			this.btnSetCF1.Size = new System.Drawing.Size(57, 23);
			this.btnSetCF1.TabIndex = 14;
			this.btnSetCF1.Tag = "1";
			this.btnSetCF1.Text = "Set";
			this.btnSetCF1.Click += new System.EventHandler(this.SetCntConfig);
			// 
			// txtPreset1
			// 
			this.txtPreset1.Location = new System.Drawing.Point(64, 205);
			this.txtPreset1.Name = "txtPreset1";
			this.txtPreset1.Size = new System.Drawing.Size(74, 23);
			this.txtPreset1.TabIndex = 13;
			// 
			// txtMax1
			// 
			this.txtMax1.Location = new System.Drawing.Point(147, 203);
			this.txtMax1.Name = "txtMax1";
			this.txtMax1.Size = new System.Drawing.Size(74, 23);
			this.txtMax1.TabIndex = 12;
			// 
			// cboSignal1
			// 
			this.cboSignal1.Items.AddRange(new object[] {
															"TTL",
															"Photo"});
			this.cboSignal1.Location = new System.Drawing.Point(64, 100);
			this.cboSignal1.Name = "cboSignal1";
			this.cboSignal1.Size = new System.Drawing.Size(74, 23);
			this.cboSignal1.TabIndex = 11;
			this.cboSignal1.Tag = "1";
			this.cboSignal1.SelectedIndexChanged += new System.EventHandler(this.ConfigInputSignal);
			// 
			// btnClr1
			// 
			this.btnClr1.Location = new System.Drawing.Point(227, 99);
			this.btnClr1.Name = "btnClr1";
			this.btnClr1.Size = new System.Drawing.Size(57, 23);
			this.btnClr1.TabIndex = 10;
			this.btnClr1.Tag = "1";
			this.btnClr1.Text = "Clear";
			this.btnClr1.Click += new System.EventHandler(this.ClearCntVal);
			// 
			// ckCh1
			// 
			this.ckCh1.Location = new System.Drawing.Point(4, 100);
			this.ckCh1.Name = "ckCh1";
			this.ckCh1.Size = new System.Drawing.Size(63, 19);
			this.ckCh1.TabIndex = 9;
			this.ckCh1.Tag = "1";
			this.ckCh1.Text = "CH:1";
			this.ckCh1.Click += new System.EventHandler(this.EnableCounterStatus);
			// 
			// txtCnt1
			// 
			this.txtCnt1.Location = new System.Drawing.Point(147, 100);
			this.txtCnt1.Name = "txtCnt1";
			this.txtCnt1.Size = new System.Drawing.Size(74, 23);
			this.txtCnt1.TabIndex = 8;
			this.txtCnt1.Tag = "1";
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.lbUs1,
																				 this.lbUs0,
																				 this.lbV1,
																				 this.lbV0,
																				 this.lbLoWidth,
																				 this.lbHiWidth,
																				 this.lbLoLevel,
																				 this.lbHiLevel,
																				 this.ckEnableFilter,
																				 this.btnFilter,
																				 this.txtWidth1,
																				 this.txtWidth0,
																				 this.txtLevelV1,
																				 this.txtLevelV0,
																				 this.tkWidth1,
																				 this.tkWidth0,
																				 this.tkVoltage1,
																				 this.tkVoltage0});
			this.panel1.Location = new System.Drawing.Point(312, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(339, 294);
			// 
			// lbUs1
			// 
			this.lbUs1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lbUs1.Location = new System.Drawing.Point(303, 198);
			this.lbUs1.Name = "lbUs1";
			this.lbUs1.Size = new System.Drawing.Size(30, 16);
			this.lbUs1.Text = "us";
			// 
			// lbUs0
			// 
			this.lbUs0.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lbUs0.Location = new System.Drawing.Point(304, 138);
			this.lbUs0.Name = "lbUs0";
			this.lbUs0.Size = new System.Drawing.Size(30, 16);
			this.lbUs0.Text = "us";
			// 
			// lbV1
			// 
			this.lbV1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lbV1.Location = new System.Drawing.Point(307, 78);
			this.lbV1.Name = "lbV1";
			this.lbV1.Size = new System.Drawing.Size(21, 16);
			this.lbV1.Text = "V";
			// 
			// lbV0
			// 
			this.lbV0.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lbV0.Location = new System.Drawing.Point(307, 18);
			this.lbV0.Name = "lbV0";
			this.lbV0.Size = new System.Drawing.Size(21, 16);
			this.lbV0.Text = "V";
			// 
			// lbLoWidth
			// 
			this.lbLoWidth.Location = new System.Drawing.Point(20, 199);
			this.lbLoWidth.Name = "lbLoWidth";
			this.lbLoWidth.Size = new System.Drawing.Size(175, 18);
			this.lbLoWidth.Text = "Low Level Width(2~65535us)";
			// 
			// lbHiWidth
			// 
			this.lbHiWidth.Location = new System.Drawing.Point(20, 139);
			this.lbHiWidth.Name = "lbHiWidth";
			this.lbHiWidth.Size = new System.Drawing.Size(204, 19);
			this.lbHiWidth.Text = "High Level Width(2~65535us)";
			// 
			// lbLoLevel
			// 
			this.lbLoLevel.Location = new System.Drawing.Point(20, 79);
			this.lbLoLevel.Name = "lbLoLevel";
			this.lbLoLevel.Size = new System.Drawing.Size(178, 21);
			this.lbLoLevel.Text = "Low Level Voltage (0 ~5V)";
			// 
			// lbHiLevel
			// 
			this.lbHiLevel.Location = new System.Drawing.Point(20, 19);
			this.lbHiLevel.Name = "lbHiLevel";
			this.lbHiLevel.Size = new System.Drawing.Size(179, 21);
			this.lbHiLevel.Text = "High Level Voltage (0 ~5V)";
			// 
			// ckEnableFilter
			// 
			this.ckEnableFilter.Location = new System.Drawing.Point(10, 259);
			this.ckEnableFilter.Name = "ckEnableFilter";
			this.ckEnableFilter.Size = new System.Drawing.Size(104, 25);
			this.ckEnableFilter.TabIndex = 25;
			this.ckEnableFilter.Text = "Enable Filter";
			this.ckEnableFilter.Click += new System.EventHandler(this.ckEnableFilter_Click);
			// 
			// btnFilter
			// 
			this.btnFilter.Location = new System.Drawing.Point(187, 259);
			this.btnFilter.Name = "btnFilter";
			this.btnFilter.Size = new System.Drawing.Size(103, 25);
			this.btnFilter.TabIndex = 24;
			this.btnFilter.Text = "Set Filters ";
			this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
			// 
			// txtWidth1
			// 
			this.txtWidth1.Location = new System.Drawing.Point(231, 134);
			this.txtWidth1.Name = "txtWidth1";
			this.txtWidth1.Size = new System.Drawing.Size(59, 23);
			this.txtWidth1.TabIndex = 23;
			// 
			// txtWidth0
			// 
			this.txtWidth0.Location = new System.Drawing.Point(231, 194);
			this.txtWidth0.Name = "txtWidth0";
			this.txtWidth0.Size = new System.Drawing.Size(59, 23);
			this.txtWidth0.TabIndex = 22;
			// 
			// txtLevelV1
			// 
			this.txtLevelV1.Location = new System.Drawing.Point(231, 14);
			this.txtLevelV1.Name = "txtLevelV1";
			this.txtLevelV1.Size = new System.Drawing.Size(59, 23);
			this.txtLevelV1.TabIndex = 21;
			// 
			// txtLevelV0
			// 
			this.txtLevelV0.Location = new System.Drawing.Point(231, 74);
			this.txtLevelV0.Name = "txtLevelV0";
			this.txtLevelV0.Size = new System.Drawing.Size(59, 23);
			this.txtLevelV0.TabIndex = 20;
			// 
			// tkWidth1
			// 
			this.tkWidth1.Location = new System.Drawing.Point(12, 157);
			this.tkWidth1.Maximum = 65535;
			this.tkWidth1.Minimum = 2;
			this.tkWidth1.Name = "tkWidth1";
			this.tkWidth1.Size = new System.Drawing.Size(321, 15);
			this.tkWidth1.TabIndex = 19;
			this.tkWidth1.TickStyle = System.Windows.Forms.TickStyle.None;
			this.tkWidth1.Value = 2;
			this.tkWidth1.ValueChanged += new System.EventHandler(this.tkWidth1_ValueChanged);
			// 
			// tkWidth0
			// 
			this.tkWidth0.Location = new System.Drawing.Point(12, 217);
			this.tkWidth0.Maximum = 65535;
			this.tkWidth0.Minimum = 2;
			this.tkWidth0.Name = "tkWidth0";
			this.tkWidth0.Size = new System.Drawing.Size(319, 15);
			this.tkWidth0.TabIndex = 18;
			this.tkWidth0.TickStyle = System.Windows.Forms.TickStyle.None;
			this.tkWidth0.Value = 2;
			this.tkWidth0.ValueChanged += new System.EventHandler(this.tkWidth0_ValueChanged);
			// 
			// tkVoltage1
			// 
			this.tkVoltage1.Location = new System.Drawing.Point(12, 37);
			this.tkVoltage1.Maximum = 50;
			this.tkVoltage1.Name = "tkVoltage1";
			this.tkVoltage1.Size = new System.Drawing.Size(321, 15);
			this.tkVoltage1.TabIndex = 17;
			this.tkVoltage1.TickStyle = System.Windows.Forms.TickStyle.None;
			this.tkVoltage1.ValueChanged += new System.EventHandler(this.tkVoltage1_ValueChanged);
			// 
			// tkVoltage0
			// 
			this.tkVoltage0.LargeChange = 1;
			this.tkVoltage0.Location = new System.Drawing.Point(12, 97);
			this.tkVoltage0.Maximum = 50;
			this.tkVoltage0.Name = "tkVoltage0";
			this.tkVoltage0.Size = new System.Drawing.Size(321, 15);
			this.tkVoltage0.TabIndex = 16;
			this.tkVoltage0.TickStyle = System.Windows.Forms.TickStyle.None;
			this.tkVoltage0.ValueChanged += new System.EventHandler(this.tkVoltage0_ValueChanged);
			// 
			// cboGateMode
			// 
			this.cboGateMode.Items.AddRange(new object[] {
															 "[0]None",
															 "[1]High",
															 "[2]Low"});
			this.cboGateMode.Location = new System.Drawing.Point(157, 18);
			this.cboGateMode.Name = "cboGateMode";
			this.cboGateMode.Size = new System.Drawing.Size(123, 23);
			this.cboGateMode.TabIndex = 17;
			this.cboGateMode.SelectedIndexChanged += new System.EventHandler(this.cboGateMode_SelectedIndexChanged);
			// 
			// lbGateMode
			// 
			this.lbGateMode.Location = new System.Drawing.Point(9, 18);
			this.lbGateMode.Name = "lbGateMode";
			this.lbGateMode.Size = new System.Drawing.Size(124, 23);
			this.lbGateMode.Text = "Counter Gate Mode";
			// 
			// lbSignal
			// 
			this.lbSignal.Location = new System.Drawing.Point(64, 48);
			this.lbSignal.Name = "lbSignal";
			this.lbSignal.Size = new System.Drawing.Size(85, 23);
			this.lbSignal.Text = "Input Signal";
			// 
			// lbPreset
			// 
			this.lbPreset.Location = new System.Drawing.Point(64, 148);
			this.lbPreset.Name = "lbPreset";
			this.lbPreset.Size = new System.Drawing.Size(85, 23);
			this.lbPreset.Text = "Preset Value";
			// 
			// lbMax
			// 
			this.lbMax.Location = new System.Drawing.Point(147, 148);
			this.lbMax.Name = "lbMax";
			this.lbMax.Size = new System.Drawing.Size(85, 23);
			this.lbMax.Text = "Max. Value";
			// 
			// lbCntValue
			// 
			this.lbCntValue.Location = new System.Drawing.Point(147, 48);
			this.lbCntValue.Name = "lbCntValue";
			this.lbCntValue.Size = new System.Drawing.Size(85, 23);
			this.lbCntValue.Text = "Counter Data";
			// 
			// lbCH0
			// 
			this.lbCH0.Location = new System.Drawing.Point(13, 172);
			this.lbCH0.Name = "lbCH0";
			this.lbCH0.Size = new System.Drawing.Size(40, 23);
			this.lbCH0.Text = "CH:0";
			// 
			// lbCH1
			// 
			this.lbCH1.Location = new System.Drawing.Point(13, 203);
			this.lbCH1.Name = "lbCH1";
			this.lbCH1.Size = new System.Drawing.Size(40, 23);
			this.lbCH1.Text = "CH:1";
			// 
			// i7080Ctrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.lbCH1);
			this.Controls.Add(this.lbCH0);
			this.Controls.Add(this.lbCntValue);
			this.Controls.Add(this.lbMax);
			this.Controls.Add(this.lbPreset);
			this.Controls.Add(this.lbSignal);
			this.Controls.Add(this.lbGateMode);
			this.Controls.Add(this.cboGateMode);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.btnSetCF1);
			this.Controls.Add(this.txtPreset1);
			this.Controls.Add(this.txtMax1);
			this.Controls.Add(this.cboSignal1);
			this.Controls.Add(this.btnClr1);
			this.Controls.Add(this.ckCh1);
			this.Controls.Add(this.txtCnt1);
			this.Controls.Add(this.btnSetCF0);
			this.Controls.Add(this.txtPreset0);
			this.Controls.Add(this.txtMax0);
			this.Controls.Add(this.cboSignal0);
			this.Controls.Add(this.btnClr0);
			this.Controls.Add(this.ckCh0);
			this.Controls.Add(this.txtCnt0);
			this.Name = "i7080Ctrl";
			this.Size = new System.Drawing.Size(654, 300);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private bool OffLineFlag = false;		
		AutoConfigStruct offlineConfig = new AutoConfigStruct();

		/// <summary>
		/// When true, GetCntStatus skips reading the enable status; set through FrequencyMode.
		/// </summary>
		private bool isFreq = false;

		/// <summary>
		/// Guards the handlers. Loading code sets SelectedIndex and Checked, which raise the same
		/// events the user raises; while this is false those changes are not written back to the
		/// device.
		/// </summary>
		private bool activated = false;

		private System.ComponentModel.IContainer components = null;

		public string assemName = String.Empty; 
		public string assemVer = String.Empty;
        
		/// <summary>
		/// InitializeComponent must run before InitUI and LoadCntConfig, because both touch the
		/// controls it creates. enBit is sized from the module's channel count.
		/// </summary>
		public i7080Ctrl(CIO io, bool ifOffline)
		{
			Assembly a = Assembly.GetExecutingAssembly();
			AssemblyName assemblyName = a.GetName();
			assemName = assemblyName.Name;
			assemVer = assemblyName.Version.ToString();

			gIO = io;
			OffLineFlag = ifOffline;
			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			enBit = new byte[io.module.cfCh];
			
			this.InitUI();
			
		}
		
		private void InitUI(){
			// When the module reports both ru87K and autoConfig, the configuration controls are
			// disabled and only display values. The Clear buttons stay enabled.
			if(gIO.module.ru87K && gIO.module.autoConfig){
				 cboGateMode.Enabled = false;
				 ckCh0.Enabled = false;
				 ckCh1.Enabled = false;
				 cboSignal0.Enabled = false;
	             cboSignal1.Enabled = false;
				 btnSetCF0.Enabled = false;
				 btnSetCF1.Enabled = false;
				 btnFilter.Enabled = false;
			}
		}
		
		/// <summary>
		/// Clears activated before disposing, so no handler sends commands during teardown.
		/// </summary>
		public void Release(){
			activated = false;
			this.Dispose();
		}
		
		/// <summary>
		/// Reads gate mode, then input mode, preset/max and enable status for each channel, then
		/// filter switch and levels. activated is set last, so the control changes made while
		/// loading send nothing.
		/// </summary>
		public void LoadCntConfig(){
			short i;
			GetCFGateMode();
			for(i = 0; i< gIO.module.cfCh; i++){
				GetInputMode(i);
				GetCntConfig(i);
				GetCntStatus(i);
			}			
			GetCntFilter();
			this.GetFilterSettings();
			activated = true;
		}
		
		public void ReadCnt(){						
			TextBox[] tb = {txtCnt0, txtCnt1};
			short i;
			short ret = 0;
			int data = 0;
			CmdDebug cmd;
			for(i=0; i<gIO.module.cfCh; i++){
				ret = 0;
				data = 0;
				cmd = new CmdDebug("Read Counter Frequency " + i);
				// The literal 2 is passed as given. Only a zero return updates the box; a failed
				// read leaves the previous text.
				ret = CFProtocol.GetCounter_Freq_CF(gIO, ref cmd, i , 2 ,ref data);
				if(ret == 0){
					// Shown as 8 uppercase hex digits, e.g. data 255 gives "000000FF".
					tb[i].Text = string.Format("{0:X8}", data);
				}	
			}
		}
		
		
		private void cboGateMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(activated){
	            if(!(gIO.TT == 0x51) && activated){    
					 short ret = 0;
					 CmdDebug cmd = new CmdDebug("Set Counter Gate Mode");
					 // The return code is not checked. GetCFGateMode re-reads the mode, so the
					 // combo shows what the device actually holds.
					 ret = CFProtocol.SetGateMode_CF(gIO, ref cmd, (short)cboGateMode.SelectedIndex);
					 GetCFGateMode();
				}
	        }
		}
		
		private void GetCFGateMode(){
			if(!(gIO.TT == 0x51)){
				 short ret = 0;
				 short mode = 0;
				 CmdDebug cmd = new CmdDebug("Get Counter Gate Mode");
				 ret = CFProtocol.GetGateMode_CF(gIO, ref cmd, ref mode);
				 // The mode is used directly as the combo index: 0 None, 1 High, 2 Low, following
				 // the item order.
				 if(ret == 0) cboGateMode.SelectedIndex = mode;
			}
		}
		private void ClearCntVal(object sender, System.EventArgs e)
		{
			if(activated){
			    if(!(gIO.TT == 0x51)){
				   short ret = 0;
				   // Tag is "0" or "1", set in InitializeComponent.
				   short chIndex = short.Parse(((Button)sender).Tag.ToString());
				   CmdDebug cmd = new CmdDebug("Clear Counter "+chIndex);
				   ret = CFProtocol.ClearCounter_CF(gIO, ref cmd, chIndex);
				}
			}	 	   
		}


		private void SetCntConfig(object sender, System.EventArgs e)
		{
			short ret = 0;
			uint value;
			short chIndex = short.Parse(((Button)sender).Tag.ToString());
			
			if(activated){
			   if(!(gIO.TT == 0x51)){
		            TextBox[] tb = {txtPreset0, txtPreset1};
				    CmdDebug cmd = new CmdDebug("Set Preset Value " + chIndex);
					// Each value is sent only if its text parses as a uint. Blank or non-numeric
					// text leaves that device value unchanged. ret is overwritten and never
					// checked.
					if(uint.TryParse(tb[chIndex].Text, out value)) ret = CFProtocol.SetPresetCounterValue_CF(gIO, ref cmd, chIndex, value);
					TextBox[] tbMax = {txtMax0, txtMax1};
				    cmd = new CmdDebug("Set Max Value " + chIndex);
					if(uint.TryParse(tbMax[chIndex].Text, out value)) ret = CFProtocol.SetMaxCounter_CF(gIO, ref cmd, chIndex, value);
				}
			}
		}
		
		private void EnableCounterStatus(object sender, EventArgs e){
			if(activated){
			    short ret = 0;
			    short chIndex = short.Parse(((CheckBox)sender).Tag.ToString());
			    if (!(gIO.TT == 0x51)){
				   
					CheckBox[] chEnableFreq = {ckCh0, ckCh1};
				    CmdDebug cmd = new CmdDebug("EnableCntStatus " + chIndex);
					// Click fires after the box has toggled, so Checked already holds the new
					// state; it is sent as 1 or 0 and re-read on success.
					if (chEnableFreq[chIndex].Checked == true) ret = CFProtocol.SetCounterStatus_CF(gIO, ref cmd, chIndex, 1);
					else  ret = CFProtocol.SetCounterStatus_CF(gIO, ref cmd, chIndex, 0);
					if(ret == 0) this.GetCntStatus(chIndex);
				}
			}
		}
		
		private void GetCntStatus(short chIndex){
			if(!isFreq){
			    short ret = 0;
			    short enBitFlag = 0;
				CheckBox[] chEnableFreq = {ckCh0, ckCh1};
				CmdDebug cmd = new CmdDebug("GetEnableCntStatus " + chIndex);
				ret = CFProtocol.GetCounterStatus_CF(gIO, ref cmd, chIndex, ref enBitFlag);
				if(ret == 0){
					// Any positive flag counts as enabled for the checkbox, while the raw value is
					// kept in enBit.
					enBit[chIndex] = (byte)enBitFlag;
					if(enBitFlag >0 ) chEnableFreq[chIndex].Checked = true;
					else  chEnableFreq[chIndex].Checked = false;						
				}
			}
			
		}
		
		private void GetCntConfig(short chIndex){
			short ret = 0;
			CmdDebug cmd = new CmdDebug("Get Input Signal " + chIndex);	
			if(!(gIO.TT == 0x51)){			
			    TextBox[] tbPre = {txtPreset0, txtPreset1};
				uint preValue = 0;
				cmd = new CmdDebug("Get Preset Value " + chIndex);
				ret = CFProtocol.GetPresetCounterValue_CF(gIO, ref cmd, chIndex, ref preValue);
				if(ret == 0) tbPre[chIndex].Text = preValue.ToString();
				
				TextBox[] tbMax = {txtMax0, txtMax1};
				uint maxValue = 0;
				cmd = new CmdDebug("Get Max Value " + chIndex);
				ret = CFProtocol.GetMaxCounter_CF(gIO, ref cmd, chIndex, ref maxValue);
				if(ret == 0) tbMax[chIndex].Text = maxValue.ToString();
			}
		}
		
		public bool FrequencyMode{
			get {return isFreq;}
			set {isFreq = value;}
		}	
		
		/// <summary>
		/// Static, so the last TT written is shared by every instance of this control.
		/// </summary>
		static private short useTT=-1;
		public void UpdateTT(byte tt){
			try{
			activated = false;
			// TT 0x51 disables gate, enable, clear, set, filter-switch and width controls. Any
			// other TT re-enables them and reloads the configuration from the device.
			if (tt == 0x51)
				{
					this.cboGateMode.Enabled = false;
					ckCh0.Enabled = false;
					ckCh1.Enabled = false;
					btnClr0.Enabled = false;
					btnClr1.Enabled = false;
					btnSetCF0.Enabled = false;
					btnSetCF1.Enabled = false;
				    ckEnableFilter.Enabled = false;
					tkWidth0.Enabled = false;
					tkWidth1.Enabled = false;
					
				}else{   	                                      
				    this.cboGateMode.Enabled = true;
					ckCh0.Enabled = true;
					ckCh1.Enabled = true;
					btnClr0.Enabled = true;
					btnClr1.Enabled = true;
					btnSetCF0.Enabled = true;
					btnSetCF1.Enabled = true;
					tkWidth0.Enabled = true;
					tkWidth1.Enabled = true;
				    ckEnableFilter.Enabled = true;
                    LoadCntConfig();
				}
				useTT = tt;
				activated = true;
			}catch(Exception e){
				// On failure activated is still restored, so the handlers keep working, and the
				// message goes only to the console.
				activated = true;
				Console.WriteLine("Exception at OnUpdateIO of i7080Ctrl.dll" + e.Message);
			}
		}
		//================Filter================		
		private void tkVoltage0_ValueChanged(object sender, System.EventArgs e){
			// The track bar runs 0 to 50 in tenths of a volt; e.g. 37 shows as "3.7".
			this.txtLevelV0.Text = String.Format("{0:0.0}",tkVoltage0.Value/10f);
		}

		private void tkVoltage1_ValueChanged(object sender, System.EventArgs e){
			this.txtLevelV1.Text = String.Format("{0:0.0}",tkVoltage1.Value/10f);
		}

		private void tkWidth0_ValueChanged(object sender, System.EventArgs e){
			// Width in microseconds, limited by the track bar to 2 through 65535.
			this.txtWidth0.Text = String.Format("{0}",tkWidth0.Value);
		}
		
		private void tkWidth1_ValueChanged(object sender, System.EventArgs e){
			this.txtWidth1.Text = String.Format("{0}",tkWidth1.Value);			
		}

		private void btnFilter_Click(object sender, System.EventArgs e){
			short ret = 0;
			float volts;
			uint us;
			CmdDebug cmd = new CmdDebug("Set High Level Voltage ");
		    // Index 1 is the high level and 0 the low level. Voltages are sent for any TT, but
		    // widths only when TT is not 0x51. Unparsable text skips that value.
		    if(float.TryParse(txtLevelV1.Text, out volts)) ret = CFProtocol.SetTriggerLevelVolt_CF(gIO, ref cmd, 1, volts);
			cmd = new CmdDebug("Set Low Level Voltage ");
		    if(float.TryParse(txtLevelV0.Text, out volts)) ret = CFProtocol.SetTriggerLevelVolt_CF(gIO, ref cmd, 0, volts);
            if (!(gIO.TT == 0x51)){
				cmd = new CmdDebug("Set Low Level Minimum Signal Width");
				if(uint.TryParse(txtWidth0.Text, out us)) ret = CFProtocol.SetMinSignalWidth_CF(gIO, ref cmd, 0, us);
				cmd = new CmdDebug("Set High Level Minimum Signal Width");
				if(uint.TryParse(txtWidth1.Text, out us)) ret = CFProtocol.SetMinSignalWidth_CF(gIO, ref cmd, 1, us);
            }
			// Reading back shows what the device accepted, including any value it changed.
			this.GetFilterSettings();
	    }
		
		private void GetFilterSettings(){
			float highV=0.0f, lowV=0.0f;
			uint highW=0, lowW=0;
			short ret = 0;
			
			CmdDebug cmd = new CmdDebug("Get Low Level Voltage ");
		    ret = CFProtocol.GetTriggerLevelVolt_CF(gIO, ref cmd, 0, ref lowV);
			if(ret == 0){
				txtLevelV0.Text = string.Format("{0:0.0}",lowV);
			    // Scaled to tenths and truncated, e.g. 2.45 V gives 24. TrackBar.Value throws if
			    // the result falls outside 0..50, and the box text is already set by then. Setting
			    // Value also fires ValueChanged, which rewrites the text in the same format.
			    tkVoltage0.Value = (int)(lowV*10);
			}
		    
		    cmd = new CmdDebug("Get High Level Voltage ");
		    ret = CFProtocol.GetTriggerLevelVolt_CF(gIO, ref cmd, 1, ref highV);
			if(ret == 0){
				txtLevelV1.Text = string.Format("{0:0.0}",highV);
				tkVoltage1.Value = (int)(highV*10);
			}
			
		    if (!(gIO.TT == 0x51)){
				cmd = new CmdDebug("Get Low Level Minimum Signal Width");
				ret = CFProtocol.GetMinSignalWidth_CF(gIO, ref cmd, 0, ref lowW);
				if(ret == 0){
					txtWidth0.Text = string.Format("{0}",lowW);
					// Same rule as the voltages: the track bar accepts 2 through 65535 only.
					tkWidth0.Value = (int)lowW;
				}
				
				cmd = new CmdDebug("Get High Level Minimum Signal Width");
				ret = CFProtocol.GetMinSignalWidth_CF(gIO, ref cmd, 1, ref highW);
				if(ret == 0){
					txtWidth1.Text = string.Format("{0}",highW);
					tkWidth1.Value = (int)highW;
				}
			}
		}
		
		private void ckEnableFilter_Click(object sender, System.EventArgs e){
			if(activated){
				short ret = 0;
				short enableFilter = 0;
				CmdDebug cmd;
				if(ckEnableFilter.Checked) enableFilter = 1;
				else enableFilter = 0;
				cmd = new CmdDebug("Enable Counter Filter Status");
				// This is sent without a TT check, unlike the width commands, and the filter state
				// is not read back.
				ret = CFProtocol.SetFilterStatus_CF(gIO, ref cmd, enableFilter);
			}
		}
		
		private void GetCntFilter(){
			short ret = 0;
			short flag = 0;
			CmdDebug cmd = new CmdDebug("Enable Counter Filter Status");
			ret = CFProtocol.GetFilterStatus_CF(gIO, ref cmd, ref flag);
			if(ret == 0){
				// Only a flag of exactly 1 checks the box; any other successful value unchecks it.
				if(flag == 1) ckEnableFilter.Checked = true;
				else ckEnableFilter.Checked = false;
			}
		}
		
		private void GetInputMode(short chIndex){
			short ret = 0;
			ComboBox[] cbSig = {cboSignal0, cboSignal1};
			short input = 0;
			CmdDebug cmd;
			cmd = new CmdDebug("Get Input Signal " + chIndex);
			ret = CFProtocol.GetInputSignalMode_CF(gIO, ref cmd, chIndex, ref input);
			// One reply encodes both channels, so both combos are set whatever chIndex is: 0 both
			// TTL, 1 both Photo, 2 CH0 TTL and CH1 Photo, 3 CH0 Photo and CH1 TTL. Any other value
			// leaves both combos unchanged.
			if(ret == 0) switch(input)
			{
				case 0:
					cbSig[0].SelectedIndex = 0;
					cbSig[1].SelectedIndex = 0;
					break;
				case 1:
					cbSig[0].SelectedIndex = 1;
					cbSig[1].SelectedIndex = 1;
					break;
				case 2:
					cbSig[0].SelectedIndex = 0;
					cbSig[1].SelectedIndex = 1;
					break;
				case 3:
					cbSig[0].SelectedIndex = 1;
					cbSig[1].SelectedIndex = 0;
					break;
			}
		}
		
		private void ConfigInputSignal(object sender, System.EventArgs e)
		{
            if(activated){
				
				 short ret = 0; 
                 short chIndex = short.Parse(((ComboBox)sender).Tag.ToString());
				 short input = 0;
				 CmdDebug cmd;
				 ComboBox[] cbSig = {cboSignal0, cboSignal1};
				 // Reverse of the GetInputMode encoding, built from both combos. If either combo
				 // has no selection (-1), input stays 0, which means both TTL. The setting is then
				 // re-read so the combos match the device.
				 if (cbSig[0].SelectedIndex == 0 && cbSig[1].SelectedIndex == 0) input = 0;
				 else if(cbSig[0].SelectedIndex == 1 && cbSig[1].SelectedIndex == 1) input = 1;
				 else if(cbSig[0].SelectedIndex == 0 && cbSig[1].SelectedIndex == 1) input = 2;
				 else if(cbSig[0].SelectedIndex == 1 && cbSig[1].SelectedIndex == 0) input = 3;
				 cmd = new CmdDebug("Set Input Signal " + chIndex);
				 ret = CFProtocol.SetInputSignalMode_CF(gIO, ref cmd, chIndex, input);
				 this.GetInputMode(chIndex);
			}
        }
	}//End of class
} //End of namespace
