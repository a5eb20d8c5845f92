/*
 * Adds one ECU's reads to the base logger: each tick sends a fixed 9-byte command block and shows
 * the reply on a text page and the map grid. Each sample is also written as one CSV row, which
 * runReplay later plays back in five interpolated steps per row.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;

namespace zaldaria
{
	public partial class Obd0Logger : DataLogForm
	{
		private bool na;
		private int realtick;
		private string curline;
		private string nextline;
		private DataLogger textLog;
		//the names the logger's rules find the read bytes by
		private static string[] names = { "rpm low", "rpm high", "speed", "tps", "map", "map image", "fuel y", "frow interp", "o2afr" };

		public Obd0Logger(child rom) : base("rpm,speed,tps,map,col,row,afr", rom) {
			init();
		}

		private void init() {
			divisions = 5;
			realtick = 0;
			iteration = 0;
			textLog = new DataLogger();
			tabControl1.Controls.Add(textLog);

			if (rom != null)
				this.gridLog = new LogGridPage(rom.getRom().getWidth(), rom.getRom().getHeight());
			else
				this.gridLog = new LogGridPage();
			title = "OBD0 Logger";
			gridLog.clearGrid();
			setHeaders();
			tabControl1.Controls.Add(gridLog);

			this.Text = title;
			// Default port settings that Port Setup starts from.
			baudrate = 38400;
			parity = 0;
			this.Size = new System.Drawing.Size(gridLog.getColumns()*40+70,gridLog.getRows()*17+150);
		}

		//reads rpm, speed, tps, map, map image (column*16 + interpolation), fuel row, row interpolation, O2
		protected override void runDL() {
			byte[] cmdarray = new byte[] { 0x16, 0x17, 0x1f, 0x15, 0x14, 0x1b, 0x25, 0x29, 0x23 };
			byte[] buffer;
			int i;

			buffer = comport.sendBlock1b(cmdarray);
			// A failed read stops logging through the Start toggle.
			if (buffer == null) {
				start_Click(null,null);
				return;
			}
			// The low and high bytes form a word w, and rpm is 1920000/w; w = 1600 gives 1200, and
			// w = 0 stays 0.
			i = buffer[0]+buffer[1]*256;
			if (i > 0)
				i = 1920000/i;
			textLog.setRpm(i.ToString());
			textLog.setSpeed(buffer[2].ToString());
			textLog.setTps(buffer[3].ToString());
			textLog.setMap(buffer[4].ToString());
			// The map-image byte packs column*16 + colinterp: 0x5A gives column 5 with colinterp
			// 10.
			curcol = buffer[5]/16;
			colinterp = buffer[5]%16;
			currow = buffer[6];
			rowinterp = buffer[7];
			textLog.setCell(curcol, currow);
			gridLog.setSelection(curcol, currow, 2, 2);
			afr = pickO2(buffer[8]);
			executeRules(names, buffer);
			if (maptracetype == DatalogOptions.AFRTRACE)
				gridLog.setValue(curcol, currow, afr);
			if (tofile) {
				// The columns match the header given to the base: rpm, speed, tps, map, col, row,
				// afr.
				logout.WriteLine(i+","+buffer[2]+","+buffer[3]+","+buffer[4]+","+curcol+","+currow+","+afr);
				logout.Flush();
			}
			// Autotune runs last, after every sample field is set.
			base.runDL();
		}
	
		/// <summary>
		/// Advances a row at step 0 and blends the four numeric columns toward the next row, while
		/// the cell and the AFR shown come from the current row. Reaching the end of the file stops
		/// the session and rewinds the file through openReplay.
		/// </summary>
		protected override void runReplay() {
			string[] fields;
			string[] fields2;
			char[] sep = {','};
			
			if (iteration == 0) {
				curline = nextline;
				nextline = replayin.ReadLine();
			}
			int val;
			int val2;
	        if (nextline != null && !nextline.Equals("")) {
	            fields = curline.Split(sep);
	            executeReplay(fields);
	            fields2 = nextline.Split(sep);
	            val = getAverage(fields[0],fields2[0]);
	            textLog.setRpm(val.ToString());
	            val = getAverage(fields[1],fields2[1]);
	            textLog.setSpeed(val.ToString());
	            val = getAverage(fields[2],fields2[2]);
	            textLog.setTps(val.ToString());
	            val = getAverage(fields[3],fields2[3]);
	            textLog.setMap(val.ToString());
	            textLog.setCell(fields[4] + " , " + fields[5]);
	            val = Convert.ToInt32(fields[4]);
	            val2 = Convert.ToInt32(fields[5]);
	            this.gridLog.setSelection(val, val2, 2, 2);
				if (fields.Length > 6 && maptracetype == DatalogOptions.AFRTRACE) {
					this.gridLog.setValue(val, val2, Convert.ToDouble(fields[6]));
				}
	        }
	        else {	
				clickStart();
	            openReplay();
	        }
	        iteration++;
	        if (iteration >= divisions) 
	            iteration = 0;
	    }
				
		/// <summary>
		/// Replay ticks divisions times per logged interval, so a 100 ms log plays in 20 ms steps;
		/// the first data row is preloaded into nextline.
		/// </summary>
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
	}
}
