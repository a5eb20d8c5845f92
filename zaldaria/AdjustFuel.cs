/*
 * Asks for the current and new injector size and displacement and turns them into one fuel scale
 * factor. The caller prefills the fields with setInjectors and setEngine, shows the form as a
 * dialog and reads getFactor after OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace zaldaria {
	// Fuel > Adjust Fuel: the factor that scales the fuel maps for other injectors or another displacement
	public class AdjustFuel : System.Windows.Forms.Form {
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;
		private LabeledText injectors;
		private LabeledText newInjectors;
		private LabeledText engine;
		private LabeledText newEngine;

		public AdjustFuel() {
			InitializeComponent();
			injectors = addField("Injectors now (cc):", 8);
			newInjectors = addField("New injectors (cc):", 48);
			engine = addField("Engine now (cc):", 88);
			newEngine = addField("New engine (cc):", 128);
		}

		/// <summary>
		/// Each field is a 208-wide, integer-mode LabeledText at x 24; the constructor spaces them
		/// 40 apart, above the buttons.
		/// </summary>
		private LabeledText addField(String caption, int y) {
			LabeledText lt = new LabeledText(caption, "", 208, LabeledText.LTMODEINT);
			lt.Location = new Point(24, y);
			Controls.Add(lt);
			return lt;
		}

		/// <summary>
		/// Both boxes start equal, so the factor stays 1 until a new value is typed.
		/// </summary>
		public void setInjectors(int cc) {
			injectors.setText(cc.ToString());
			newInjectors.setText(cc.ToString());
		}

		public void setEngine(int cc) {
			engine.setText(cc.ToString());
			newEngine.setText(cc.ToString());
		}

		// more displacement wants more fuel, bigger injectors less pulse; a box left empty changes nothing
		public double getFactor() {
			try {
				// E.g. injectors going from 240 to 360 with the engine kept at 1600: 1600 / 1600 *
				// 240 / 360 ≈ 0.67.
				return newEngine.getDblValue() / engine.getDblValue() * injectors.getDblValue() / newInjectors.getDblValue();
			} catch (FormatException) {
				return 1;
			}
		}

	private void InitializeComponent() {
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ok
			// 
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.Location = new System.Drawing.Point(200, 176);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(80, 24);
			this.ok.TabIndex = 1;
			this.ok.Text = "OK";
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(120, 176);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(72, 24);
			this.cancel.TabIndex = 2;
			this.cancel.Text = "Cancel";
			// 
			// AdjustFuel
			// 
			this.AcceptButton = this.ok;
			this.CancelButton = this.cancel;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 208);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "AdjustFuel";
			this.ShowInTaskbar = false;
			this.Text = "Adjust Fuel";
			this.ResumeLayout(false);
		}
	}
}
