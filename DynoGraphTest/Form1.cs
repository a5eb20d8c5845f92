/*
 * Builds a test window whose only control is a DynoGraph docked to fill it, loads that graph with
 * two runs of sample readings, and opens a tstDlg bound to the same graph so the dialog's controls
 * change what this window draws. The graph object is created in InitializeComponent, so the
 * constructor must call that before touching dyno.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace DynoLib {
	public class Form1 : System.Windows.Forms.Form {
		private DynoLib.DynoGraph dyno;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form1() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			dyno.Dock = DockStyle.Fill;
			dyno.Location = new System.Drawing.Point(0, 0);
			dyno.Name = "dyno";
			dyno.Size = new System.Drawing.Size(292, 273);
			dyno.TabIndex = 0;

			IgnoreRule ir = new IgnoreRule(4, 30);
			dyno.addIgnoreRule(ir, true);

			ArrayList data = new ArrayList();
			// Each pass adds fixed steps to the same array and then builds a GraphItem from it, so
			// across the eight items element 0 climbs from 2500 to 4500 and element 3 from 10.7 to
			// 14.2.
			float[] fa = new float[5];
			fa[3] = 10.2F;
			fa[0] = 2000.0F;
			for (int i=0; i<8; ++i) {
				fa[0] += 500.0F;
				fa[1] += 50.0F;
				fa[2] += 20.0F; 
				fa[3] += 0.5F;
				fa[4] += 10.0F;
				data.Add(new GraphItem(fa));
			}
			DynoRun run = new DynoRun("Yellow", Color.Yellow);
			run.RunData = data;
			run.SetAlphaChannel(100, 2);
			dyno.addDynoRun(run);
			data = new ArrayList();
			// The second run uses a four-element array whose element 0 starts at zero, so it
			// climbs from 1000 to 8000.
			fa = new float[4];
			fa[3] = 9.0F;
			for (int i=0; i<8; ++i) {
				fa[0] += 1000.0F;
				fa[1] += 50.0F;
				fa[2] += 20.0F; 
				fa[3] += 0.5F;
				data.Add(new GraphItem(fa));
			}
			run1 = new DynoRun("White", Color.White);
			run1.RunData = data;
			dyno.addDynoRun(run1);
			tstDlg dlg = new tstDlg(dyno);
			dlg.Show();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.dyno = new DynoLib.DynoGraph();
			this.SuspendLayout();
			// 
			// dyno
			// 
			this.dyno.LineMode = 0;
			this.dyno.Location = new System.Drawing.Point(0, 0);
			this.dyno.Name = "dyno";
			this.dyno.TabIndex = 0;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(968, 629);
			this.Controls.Add(this.dyno);
			this.Name = "Form1";
			this.Text = "Dyno Graph Test";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() {
			// Any exception that escapes the message loop is shown as its stack trace in a message
			// box.
			try {
				Application.Run(new Form1());
			} catch (Exception ex) {
				MessageBox.Show(ex.StackTrace);
			}
		}

		private DynoRun run1;
	}
}
