/*
 * Keeps serial line settings, defaulting to 38400 baud, 8 data bits, parity 0 and one stop bit,
 * reads single bytes from a file stream and reports the settings as one comma separated string.
 */
using System.IO;

namespace zaldaria
{
	/// <summary>
	/// Summary description for CSerialPort.
	/// </summary>
	internal class CSerialPort
	{
		private FileStream m_MyFileStream;

		private string port;
		private int baud;
		private byte bytesize;
		private byte parity;
		private byte stopbits;

		//file open & messaging stuff
		private static int GENERIC_READ = unchecked((int)0x80000000);//1000...
		private static int GENERIC_WRITE = 0x40000000;//0100...
		private static int OPEN_ALWAYS = 4;
		private static int FILE_FLAG_NO_BUFFERING = 0x20000000;
		private static int FILE_FLAG_OVERLAPPED = 0x40000000;

		public CSerialPort()//port we are using
		{
			baud = 38400;
			bytesize = 8;
			parity = 0;//NONE
			stopbits = 1;//ONE
		}

		public int Read()
		{
			// Gives -1 at end of stream, otherwise a byte value from 0 to 255.
			return m_MyFileStream.ReadByte();
		}

		public void Close()
		{
			m_MyFileStream.Close();
		}

		public string getComParams()
		{
			string str; 

			// Example: a port named COM1 with the defaults gives "COM1, 38400, 8, 0, 1".
			str = port + ", " + baud.ToString() + ", " + bytesize.ToString() + ", " + parity.ToString() + ", " + stopbits.ToString();
			return str;
		}
	}
}
