/*
 * Provides a 19-byte ECU logger with an extra text page, a DigiDash, and either a fixed-size grid
 * or one sized from the ROM. Vt0LogPage adds boxes for the map image, the knock and dev bytes, the
 * flag bits and the two O2 readings to the base DataLogger page. Vt0Logger.runDL reads every byte
 * in one block, shows the values, writes them as one CSV row matching its header, and then lets
 * the base autotune. runReplay plays such rows back, blending the first four columns between rows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace zaldaria
{
	public class Vt0LogPage : DataLogger
	{
		private System.Windows.Forms.Label primaryo2label;
		private System.Windows.Forms.TextBox primaryo2;
		private System.Windows.Forms.Label secondaryo2label;
		private System.Windows.Forms.TextBox secondaryo2;
		private System.Windows.Forms.Label calcmaplabel;
		private System.Windows.Forms.TextBox calcmap;
		private System.Windows.Forms.Label knocklabel;
		private System.Windows.Forms.TextBox knock;
		private System.Windows.Forms.TextBox vtec;
		private System.Windows.Forms.Label vteclabel;

		/// <summary>
		/// Adds five label/box pairs at fixed positions; afterwards only the boxes' text changes,
		/// through the setters below.
		/// </summary>
		public Vt0LogPage()
		{
			calcmaplabel = new Label();
			calcmap = new TextBox();
			knocklabel = new Label();
			knock = new TextBox();
			vteclabel = new Label();
			vtec = new TextBox();
			primaryo2label = new Label();
			primaryo2 = new TextBox();
			secondaryo2label = new Label();
			secondaryo2 = new TextBox();

			this.Controls.Add(calcmaplabel);
			this.Controls.Add(calcmap);
			this.Controls.Add(knocklabel);
			this.Controls.Add(knock);
			this.Controls.Add(vteclabel);
			this.Controls.Add(vtec);
			this.Controls.Add(primaryo2label);
			this.Controls.Add(primaryo2);
			this.Controls.Add(secondaryo2label);
			this.Controls.Add(secondaryo2);

			calcmaplabel.Location = new System.Drawing.Point(130,72);
			calcmaplabel.Size = new System.Drawing.Size(80,16);
			calcmaplabel.Text = "Map Image:";
			calcmap.Location = new System.Drawing.Point(130,88);
			calcmap.Name = "calcmap";
			calcmap.Size = new System.Drawing.Size(72,20);

			knocklabel.Location = new System.Drawing.Point(220,24);
			knocklabel.Size = new System.Drawing.Size(72,16);
			knocklabel.Text = "Knock:";
			knock.Location = new System.Drawing.Point(220,40);
			knock.Name = "knock";
			knock.Size = new System.Drawing.Size(72,20);

			vteclabel.Location = new System.Drawing.Point(220,72);
			vteclabel.Size = new System.Drawing.Size(72,16);
			vteclabel.Text = "Flags:";
			vtec.Location = new System.Drawing.Point(220,88);
			vtec.Name = "vtec";
			vtec.Size = new System.Drawing.Size(72,20);

			primaryo2label.Location = new System.Drawing.Point(310,24);
			primaryo2label.Size = new System.Drawing.Size(80,16);
			primaryo2label.Text = "Primary O2:";
			primaryo2.Location = new System.Drawing.Point(310,40);
			primaryo2.Name = "primaryo2";
			primaryo2.Size = new System.Drawing.Size(72,20);

			secondaryo2label.Location = new System.Drawing.Point(310,72);
			secondaryo2label.Size = new System.Drawing.Size(80,16);
			secondaryo2label.Text = "AFR:";
			secondaryo2.Location = new System.Drawing.Point(310,88);
			secondaryo2.Name = "secondaryo2";
			secondaryo2.Size = new System.Drawing.Size(72,20);
		}
		
		public virtual void setMapImage(string str) {
			calcmap.Text = str;
		}
		
		public virtual void setVtec(string str) {
			vtec.Text = str;
		}

		public virtual void setKnock(string str) {
			knock.Text = str;
		}
		
		public virtual void setPrimaryO2(string str) {
			primaryo2.Text = str;
		}
		
		public virtual void setSecondaryO2(string str) {
			secondaryo2.Text = str;
		}
	}
	
	public partial class Vt0Logger : DataLogForm
	{
		private bool na;
		int realtick;
		string curline;
		string nextline;
		private Vt0LogPage textLog;
		//the names the logger's rules find the read bytes by
		private static string[] names = {
			null, "rpm low", "rpm high", "speed", "tps", "map", null, "map image", null, "dev x",
			"vtec", "fuel y", null, "o2afr", null, null, null, "frow interp", null
		};

		public Vt0Logger(child rom) : this(true, rom) {
		}

		/// <summary>
		/// na chooses how the column is found: from the map-image byte when true, or from buffer[9]
		/// when false. The false case also sizes the grid from the ROM, so it needs a ROM window.
		/// </summary>
		public Vt0Logger(bool na, child rom)
			: base("rpm,speed,tps,map,0x20,map image,0x12,0x13,flags,col,row,o2,afr,0x24,0x22-0x21,row interp,0x2a", rom) {
			this.na = na;
			init();
		}
		
		private void init() {
			divisions = 5;
			realtick = 0;
			iteration = 0;
			textLog = new Vt0LogPage();
			tabControl1.Controls.Add(textLog);
			
			dash = new DigiDash();
			// The dash starts in the units loaded by the base constructor, and LoggerOptions_Click
			// switches it later.
			dash.convertUnits(units == DatalogOptions.SAE);
			tabControl1.Controls.Add(dash);

			if (!na) {	
				this.gridLog = new LogGridPage(rom.getRom().getWidth(), rom.getRom().getHeight());
				title = "OBD0 Vtec Turbo Logger";
			}
			else {
				this.gridLog = new LogGridPage();
				title = "OBD0 Vtec Logger";
			}
			
			gridLog.clearGrid();
			setHeaders();
			tabControl1.Controls.Add(gridLog);
			
			this.Text = title;
			// Default port settings that Port Setup starts from.
			baudrate = 19200;
			parity = 1;

			Size size = new System.Drawing.Size(gridLog.getColumns()*40+70,gridLog.getRows()*17+150);
						
			this.Size = size;
		}
		
		protected override void runDL() {
			// buffer[k] is read as the answer to cmdarray[k], and names[k] is the name the rules
			// see it under.
			byte[] cmdarray = new byte[] {
											0x1a, 0x16, 0x17, 0x1f, 0x15, 0x14, 0x20, 0x1b ,
											0x12, 0x13, 0x18, 0x25, 0x27, 0x23, 0x24, 0x22 ,0x21, 0x29 , 0x2a
			};
			byte[] buffer;
			int i;
			string txt;
			string txt2;
			
			buffer = comport.sendBlock1b(cmdarray);
			if (buffer == null) {
				start_Click(null,null);
				return;
			}
			// Bytes 1 and 2 form a word w, and rpm is 1852000/w - 50; w = 1852 gives 950, and w =
			// 0 stays 0.
			i = buffer[1];
			i += buffer[2]*256;
			if (i > 0)
				i = 1852000/i-50;
			txt = i.ToString();
			textLog.setRpm(txt);
			dash.setRpm(i);
			// Each value is written with a trailing comma; the row ends only at the WriteLine near
			// the end, giving the 17 header columns.
			if (tofile) 
				logout.Write(txt+",");
			
			i = buffer[3];
			txt = i.ToString();
			textLog.setSpeed(txt);
			dash.setSpeed(i);
			if (tofile) 
				logout.Write(txt+",");
					
			
			i = buffer[4];
			txt = i.ToString();
			textLog.setTps(txt);
			dash.setTps(i);
			if (tofile) 
				logout.Write(txt+",");
	
			
			i = buffer[5];
			txt = i.ToString();
			textLog.setMap(txt);
			dash.setMap(i);
			if (tofile) 
				logout.Write(txt+",");
			
			i = buffer[6];
			int j = buffer[7];
			// In na mode the column is the map-image byte divided by 16; colinterp is taken from
			// its low four bits in both modes.
			if (na)
				curcol = j/16;
			colinterp = j%16;
			
			txt = i.ToString();
			txt2 = j.ToString();
			textLog.setMapImage(txt+" | "+txt2);
			if (tofile) 
				logout.Write(txt+","+txt2+",");
			
			i = buffer[8];
			j = buffer[9];
			// Otherwise buffer[9] is the column directly.
			if (!na)
				curcol = j;

			txt = i.ToString();
			txt2 = j.ToString();
			textLog.setKnock(txt+" | "+txt2);
			if (tofile) 
				logout.Write(txt+","+txt2+",");

			
			i = buffer[10];
			txt = intToBin(i);
			textLog.setVtec(txt);
			if (tofile) 
				logout.Write(txt+",");

			// The top bit of the flags byte selects fuel map 1 for the autotune and hand-tuning
			// code.
			if (i >= 128)
				curvtec = true;
			else 
				curvtec = false;
			
			i = curcol;
			currow = buffer[11];
			j = currow;
			int y,x;
			txt = i.ToString();
			txt2 = j.ToString();
			y = j;
			x = i;
			textLog.setCell(x, y);
			gridLog.setSelection(x, y, 2, 2);
	
			if (tofile) {
				logout.Write(txt+","+txt2+",");
				logout.Flush();
			}
				
			// buffer[12] is shown and logged raw, while buffer[13] goes through pickO2 to become
			// the AFR column.
			i = buffer[12];
			txt = i.ToString();
			textLog.setPrimaryO2(txt);
			afr = pickO2(buffer[13]);
			executeRules(names, buffer);
			if (maptracetype == DatalogOptions.AFRTRACE) {
				gridLog.setValue(x, y, afr);
			}
			txt2 = afr.ToString();
			textLog.setSecondaryO2(txt2);		
			if (tofile) {
				logout.Write(txt+","+txt2+",");
				logout.Flush();
			}

			i = buffer[14];
			txt = i.ToString();
			j = buffer[15];
			// Bytes 15 and 16 are combined, high byte first, into one logged value.
			j = j*256+buffer[16];
			txt2 = j.ToString();
			if (tofile) {
				logout.Write(txt+","+txt2+",");
				logout.Flush();
			}
			
			// rowinterp must be set here, before base.runDL, which weights the rows by it.
			rowinterp = buffer[17];
			i = rowinterp;
			txt = i.ToString();
			i = buffer[18];
			txt2 = i.ToString();
			if (tofile) {
				logout.WriteLine(txt+","+txt2);
				logout.Flush();
			}

			base.runDL();
		}		

		//plays a row of the log, written as runDL writes it, in divisions steps to the next row
		protected override void runReplay() {
			string[] fields;
			string[] fields2;
			char[] sep = {','};
			int val;
			int x;
			int y;

			if (iteration == 0) {
				curline = nextline;
				nextline = replayin.ReadLine();
			}
			if (nextline != null && !nextline.Equals("")) {
				fields = curline.Split(sep);
				executeReplay(fields);
				fields2 = nextline.Split(sep);
				val = getAverage(fields[0],fields2[0]);
				textLog.setRpm(val.ToString());
				dash.setRpm(val);
				val = getAverage(fields[1],fields2[1]);
				textLog.setSpeed(val.ToString());
				dash.setSpeed(val);
				val = getAverage(fields[2],fields2[2]);
				textLog.setTps(val.ToString());
				dash.setTps(val);
				val = getAverage(fields[3],fields2[3]);
				textLog.setMap(val.ToString());
				dash.setMap(val);
				// Only the first four columns are blended; the rest are shown from the current
				// row, and columns 9 and 10 must parse as integers.
				textLog.setMapImage(fields[4]+" | "+fields[5]);
				textLog.setKnock(fields[6]+" | "+fields[7]);
				textLog.setVtec(fields[8]);
				x = Convert.ToInt32(fields[9]);
				y = Convert.ToInt32(fields[10]);
				textLog.setCell(x, y);
				gridLog.setSelection(x, y, 2, 2);
				textLog.setPrimaryO2(fields[11]);
				textLog.setSecondaryO2(fields[12]);
				if (maptracetype == DatalogOptions.AFRTRACE)
					gridLog.setValue(x, y, Convert.ToDouble(fields[12]));
			}
			else {
				// At the end of the file, or at a blank line, the session stops and the log
				// rewinds.
				clickStart();
				openReplay();
			}
			iteration++;
			if (iteration >= divisions)
				iteration = 0;
		}

		protected override void logStart() {
			setHeaders();
			if (replay) {
				realtick = timer1.Interval;
				timer1.Interval = realtick/divisions;
				nextline = replayin.ReadLine();
			}
		}
		
		protected override void logStop() {
			if (replay) 
				timer1.Interval = realtick;
		}
		
		/// <summary>
		/// Formats the flags byte as 8 binary digits, so 130 gives 10000010; 0 and values outside
		/// 1..255 give all zeros.
		/// </summary>
		protected string intToBin(int num) {
			string str = "";
			int val = num;
			
			if (num <= 0 || num > 255) {
				return "00000000";
			}
			while (val > 0) {
				int mod = val%2;
				if (mod == 0)
					str = "0"+str;
				if (mod == 1)
					str = "1"+str;
				val = val/2;
			}
			val = str.Length;
			val = 8-val;
			for (int i = 0; i < val; i++)
				str = "0"+str;
			return str;
		}		 
	}
}
