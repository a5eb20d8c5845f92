using System;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Concurrent;
using SerialPorts;

namespace SerialTerminal
{
	/// <summary>
	/// Serial terminal: open a port (COMn or a device path such as /dev/ttyUSB0 or /dev/pts/5) at a baud rate,
	/// type text and send it, and see what arrives. A reader thread hands the received bytes to the window
	/// through a queue; a timer shows them.
	/// </summary>
	public class Terminal : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label portLabel;
		private System.Windows.Forms.TextBox portName;
		private System.Windows.Forms.Label baudLabel;
		private System.Windows.Forms.ComboBox baud;
		private System.Windows.Forms.Button openButton;
		private System.Windows.Forms.TextBox output;
		private System.Windows.Forms.TextBox input;
		private System.Windows.Forms.Button sendButton;
		private System.Windows.Forms.StatusBar status;
		private System.Windows.Forms.Timer showTimer;

		private Port port;
		private Thread reader;
		private volatile bool reading;
		private ConcurrentQueue<byte[]> received = new ConcurrentQueue<byte[]>();
		/// <summary>
		/// Code page 28591 maps each byte 0–255 to one character and back. Any received byte can
		/// therefore be shown, and typed characters in that range are sent as single bytes.
		/// </summary>
		private Encoding text = Encoding.GetEncoding(28591);

		public Terminal()
		{
			InitializeComponent();
			port = new Port();
		}

		private void InitializeComponent()
		{
			this.portLabel = new System.Windows.Forms.Label();
			this.portName = new System.Windows.Forms.TextBox();
			this.baudLabel = new System.Windows.Forms.Label();
			this.baud = new System.Windows.Forms.ComboBox();
			this.openButton = new System.Windows.Forms.Button();
			this.output = new System.Windows.Forms.TextBox();
			this.input = new System.Windows.Forms.TextBox();
			this.sendButton = new System.Windows.Forms.Button();
			this.status = new System.Windows.Forms.StatusBar();
			this.showTimer = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			// 
			// portLabel
			// 
			this.portLabel.Location = new System.Drawing.Point(8, 12);
			this.portLabel.Size = new System.Drawing.Size(32, 16);
			this.portLabel.Text = "Port:";
			// 
			// portName
			// 
			this.portName.Location = new System.Drawing.Point(40, 8);
			this.portName.Name = "portName";
			this.portName.Size = new System.Drawing.Size(160, 20);
			this.portName.TabIndex = 0;
			this.portName.Text = "/dev/ttyUSB0";
			// 
			// baudLabel
			// 
			this.baudLabel.Location = new System.Drawing.Point(208, 12);
			this.baudLabel.Size = new System.Drawing.Size(36, 16);
			this.baudLabel.Text = "Baud:";
			// 
			// baud
			// 
			this.baud.Items.AddRange(new object[] {
				"9600",
				"19200",
				"38400",
				"57600",
				"115200"});
			this.baud.Location = new System.Drawing.Point(248, 8);
			this.baud.Name = "baud";
			this.baud.Size = new System.Drawing.Size(80, 21);
			this.baud.TabIndex = 1;
			this.baud.Text = "19200";
			// 
			// openButton
			// 
			this.openButton.Location = new System.Drawing.Point(336, 7);
			this.openButton.Name = "openButton";
			this.openButton.Size = new System.Drawing.Size(64, 23);
			this.openButton.TabIndex = 2;
			this.openButton.Text = "Open";
			this.openButton.Click += new System.EventHandler(this.openButton_Click);
			// 
			// output
			// 
			this.output.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.output.Font = new System.Drawing.Font(FontFamily.GenericMonospace, 9F);
			this.output.Location = new System.Drawing.Point(8, 40);
			this.output.Multiline = true;
			this.output.Name = "output";
			this.output.ReadOnly = true;
			this.output.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.output.Size = new System.Drawing.Size(464, 240);
			this.output.TabIndex = 5;
			// 
			// input
			// 
			this.input.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.input.Location = new System.Drawing.Point(8, 288);
			this.input.Name = "input";
			this.input.Size = new System.Drawing.Size(392, 20);
			this.input.TabIndex = 3;
			// 
			// sendButton
			// 
			this.sendButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.sendButton.Enabled = false;
			this.sendButton.Location = new System.Drawing.Point(408, 287);
			this.sendButton.Name = "sendButton";
			this.sendButton.Size = new System.Drawing.Size(64, 23);
			this.sendButton.TabIndex = 4;
			this.sendButton.Text = "Send";
			this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
			// 
			// status
			// 
			this.status.Text = "Closed";
			// 
			// showTimer
			// 
			this.showTimer.Interval = 50;
			this.showTimer.Tick += new System.EventHandler(this.showTimer_Tick);
			// 
			// Terminal
			// 
			this.AcceptButton = this.sendButton;
			this.ClientSize = new System.Drawing.Size(480, 340);
			this.Controls.Add(this.portLabel);
			this.Controls.Add(this.portName);
			this.Controls.Add(this.baudLabel);
			this.Controls.Add(this.baud);
			this.Controls.Add(this.openButton);
			this.Controls.Add(this.output);
			this.Controls.Add(this.input);
			this.Controls.Add(this.sendButton);
			this.Controls.Add(this.status);
			this.Name = "Terminal";
			this.Text = "Serial Terminal";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Terminal_Closing);
			this.ResumeLayout(false);
		}

		private void openButton_Click(object sender, EventArgs e)
		{
			if (port.IsOpen) {
				closePort();
				status.Text = "Closed";
				return;
			}
			port.Cnfg.PortName = portName.Text;
			int rate;
			if (!int.TryParse(baud.Text, out rate)) {
				status.Text = "Bad baud rate " + baud.Text;
				return;
			}
			port.Cnfg.BaudRate = (LineSpeed)rate;
			if (!port.Open()) {
				status.Text = "Could not open " + portName.Text;
				return;
			}
			// Set before the thread starts, or readPort could see false and exit at once.
			reading = true;
			reader = new Thread(new ThreadStart(readPort));
			// A background thread does not keep the process alive after the window closes.
			reader.IsBackground = true;
			reader.Start();
			showTimer.Start();
			openButton.Text = "Close";
			sendButton.Enabled = true;
			status.Text = "Open: " + portName.Text + " " + baud.Text;
		}

		private void closePort()
		{
			// Order matters: the flag stops the loop, Join waits for the current Read to return,
			// and only then is the port closed.
			reading = false;
			if (reader != null)
				reader.Join();
			reader = null;
			port.Close();
			showTimer.Stop();
			openButton.Text = "Open";
			sendButton.Enabled = false;
		}

		//reader thread: everything that arrives goes into the queue
		private void readPort()
		{
			byte[] buf = new byte[1024];
			byte[] got;
			int n;
			while (reading) {
				// A negative count ends reading from this side, but the port stays open until the
				// user closes it. Zero just loops again.
				n = port.Read(buf, 100);
				if (n < 0) {
					received.Enqueue(text.GetBytes("\r\n[port closed by the other end]\r\n"));
					reading = false;
				}
				else if (n > 0) {
					// buf is reused on the next Read, so each chunk is copied before it is queued.
					got = new byte[n];
					Array.Copy(buf, got, n);
					received.Enqueue(got);
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread, so output is only touched here. Everything queued since the last
		/// tick goes in with one AppendText.
		/// </summary>
		private void showTimer_Tick(object sender, EventArgs e)
		{
			byte[] got;
			StringBuilder sb = new StringBuilder();
			while (received.TryDequeue(out got))
				sb.Append(text.GetString(got));
			if (sb.Length > 0)
				output.AppendText(sb.ToString());
		}

		private void sendButton_Click(object sender, EventArgs e)
		{
			// Empty input is not sent, and no line ending is added to the text.
			if (port.IsOpen && input.Text.Length > 0) {
				if (port.Write(text.GetBytes(input.Text)))
					input.Text = "";
				else
					status.Text = "Could not write to " + portName.Text;
			}
		}

		private void Terminal_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (port.IsOpen)
				closePort();
		}
	}
}
