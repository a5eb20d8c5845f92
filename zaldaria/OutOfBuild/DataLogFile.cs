using System;
using System.IO;

namespace zaldaria
{
	/// <summary>
	/// per the specification a class which handles the log files
	/// that are generated while using the datalogger, you are
	/// not required to use this class, however i have found it to
	/// be quite handy not only in the logger but in all the cs
	/// code.
	/// </summary>
	public partial class DatalogFileWriter
	{
		private StreamWriter logout = null;
		private int rpm = 0;
		private int speed = 0;
		private int tps = 0;
		private int interval;
		private string fileHeader;
		private string fname;
		private string curfname;
		private int filenum;

		private int minrpm;
		private int maxrpm;
		private int minspeed;
		private int maxspeed;
		private int mintps;
		private int maxtps;

		private bool allgo = false;
		private bool usergo = true;
		private bool tofile = false;
		private bool rpmgo = false;
		private bool tpsgo = false;
		private bool speedgo = false;

		private bool autoenable = false;
		private bool sepfile = false;
		private bool writeH = false;
		
		

		private void setCond(int newval, ref int val, ref int min, ref int max, ref bool go)
		{
			
			// Negative values are ignored and leave both the stored value and the flag unchanged.
			// Otherwise go is true only inside min..max inclusive, e.g. min 1000, max 3000 and
			// newval 3000 gives true.
			if(newval >= 0)
			{
				val = newval;
				go = ((newval >= min) && (newval <= max));
			}
		}

		private void setCurrentFile(string name)
		{
			curfname = name;
			// Handlers run after curfname is updated, so getCurrentFile already returns the new
			// name.
			FileNameChanged();
		}

		private void checkHasWritten()
		{
			if(!writeH)
			{
				writeH = true;
				
				// The first write to a file is preceded by two lines, the interval and then the
				// header. writeH is set first, so this happens once.
				WriteLineNow(interval.ToString());
				WriteLineNow(fileHeader);
			}
		}
		
		private void FileNameChanged()
		{
			if(OnFileNameChanged != null)
				OnFileNameChanged(this, new EventArgs());
		}

		public event EventHandler OnFileNameChanged;

		/// <summary>
		/// writes the string if datalogging is enabled
		/// </summary>
		/// <param name="str">the string you want written to the file</param>
		public void Write(string str)
		{
			
			// With autoenable off every write passes. With it on, writes pass only while allgo is
			// true.
			if(((allgo) && (autoenable)) || (!autoenable))
			{
				checkHasWritten();
				WriteNow(str);
			}
			
		}

		/// <summary>
		/// writes the string + a newLine character if datalogging is enabled
		/// </summary>
		/// <param name="str">the string you want written to the file</param>
		public void WriteLine(string str)
		{
			
			if(((allgo) && (autoenable)) || (!autoenable))
				WriteLineNow(str);
		}

		/// <summary>
		/// writes the string now opposed to the WriteLine, which
		/// waits until the data grade cpu does an update cycle before
		/// writing to the file
		/// </summary>
		/// <param name="str">the string you want written to the file</param>
		public void WriteNow(string str)
		{
			
			// Nothing is written unless setFileWriteEnable(true) was called and a file is open.
			if(tofile)
				if(logout != null)
				{
					checkHasWritten();
					logout.Write(str);
				}
		}

		/// <summary>
		/// writes the string + a newLine character here, opposed to the
		/// WriteLine, which waits until the data grade cpu does an update cycle
		/// before writing to the file
		/// </summary>
		/// <param name="str">the string you want written to the file</param>
		public void WriteLineNow(string str)
		{
			
			if(tofile)
				if(logout != null)
				{
					// Every line is flushed at once, so the file stays current if the program
					// stops. Write alone does not flush.
					logout.WriteLine(str);
					logout.Flush();
				}
		}

		/// <summary>
		/// flushes the log out
		/// </summary>
		public void Flush()
		{
			if(logout != null)
				logout.Flush();
		}

		/// <summary>
		/// appends a string to the file header
		/// </summary>
		/// <param name="str">the string you want to append to the file header</param>
		public void appendFileHeader(string str)
		{
			// If fileHeader is null, the result is just str.
			fileHeader += str;
		}

		/// <summary>
		/// returns the file header string
		/// </summary>
		public string getFileHeader()
		{
			return fileHeader;
			
		}

		/// <summary>
		/// closes and terminates the log
		/// </summary>
		public void close()
		{
			if(logout != null)
			{
				logout.Close();
				// Nulling logout lets close be called twice and stops all writes, since each one
				// checks for null.
				logout = null;
			}
		}

		/// <summary>
		/// used to tell DatalogFileWriter which file to start datalogging
		/// with
		/// </summary>
		/// <param name="name">the name of the datalog file</param>
		public void setFile(string name)
		{
			fname = name;
			// The previous file is released before createFile runs.
			close();
			// With both sepfile and autoenable set, no file is opened here and curfname keeps its
			// old value. Only fname is stored.
			if(((!sepfile) || (!autoenable)))
			{
				setCurrentFile(fname);
				createFile(fname);
			}
				
			// filenum restarts at 1 whenever the file name is set.
			filenum = 1;
		}

		/// <returns>the name of the current datalog file</returns>
		public string getCurrentFile()
		{
			return curfname;
		}

		/// <returns>the name of the set datalog file</returns>
		public string getFile()
		{
			return fname;
		}

		/// <summary>
		/// enable the file writer
		/// </summary>
		public void setFileWriteEnable(bool enable)
		{
			tofile = enable;
		}

		/// <summary>
		/// used by the datalogger to indicate that all
		/// data is within its conditional values
		/// </summary>
		/// <param name="good">true=within operating conditions, false, nope</param>
		public void setUserGoodToGo(bool good)
		{
			usergo = good;
		}
		
		/// <summary>
		/// used by the datalogger to determine if the system
		/// is within operating conditions
		/// </summary>
		/// <returns>(true/false) if we're within operating conditions</returns>
		public bool getUserGoodToGo()
		{
			return usergo;
		}

		/// <returns>the current rpm</returns>
		public int getRpm()
		{
			return rpm;
		}

		/// <returns>the current speed</returns>
		public int getSpeed()
		{
			return speed;
		}

		/// <returns>the current throttle position sensor</returns>
		public int getTps()
		{
			return tps;
		}
	}
}
