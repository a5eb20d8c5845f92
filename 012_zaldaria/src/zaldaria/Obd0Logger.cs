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
		private int divisions;
		private int iteration;
		private string curline;
		private string nextline;
		private DataLogger textLog;
	
		protected override void runReplay() {
			string[] fields;
			string[] fields2;
			char[] sep = {','};
			fields = null;
			fields2 = null;
			
			if (iteration == 0) {
				curline = nextline;
				nextline = replayin.ReadLine();
			}
			int val;
			int val2;
	        if (nextline != null && !nextline.Equals("")) {
	            fields = curline.Split(sep);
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
				if (fields.Length > 6 && maptracetype == 1) {
					this.gridLog.setValue(val, val2, Convert.ToDouble(fields[6]));
				}
	        }
	        else {	
				clickStart();
	            replayin.Close();
	            replayin = new StreamReader(fname);
	            timer1.Interval = Convert.ToInt32(replayin.ReadLine());
	            replayin.ReadLine();
	            iteration = 0;
	        }
	        iteration++;
	        if (iteration >= 5) 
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
		
		private int getAverage(string s, string s2) {
			int retVal;
			int part = divisions-iteration;
			retVal = Convert.ToInt32(s)*part;
			retVal = (retVal+(Convert.ToInt32(s2)*iteration))/divisions;
			return retVal;
		}	
	}
}
