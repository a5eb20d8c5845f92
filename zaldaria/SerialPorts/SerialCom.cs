using System;
using System.Collections;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace SerialPorts
{
	/// <summary>
	/// Line speeds the program asks for (any other value may be cast in).
	/// </summary>
	public enum LineSpeed
	{
		Baud_19200 = 19200,
		Baud_38400 = 38400,
		Baud_115200 = 115200,
		Baud_920000 = 920000
	}

	/// <summary>
	/// Settings used when the port is opened.
	/// PortName is the serial device: a path such as /dev/ttyUSB0 or /dev/pts/5, or COMn on Windows.
	/// </summary>
	public class PortConfig
	{
		public LineSpeed BaudRate = LineSpeed.Baud_19200;
		public string PortName;
		public Parity Parity = Parity.None;
		public bool ReceiveMode = true;
	}

	/// <summary>
	/// One serial device, on System.IO.Ports.SerialPort.
	/// A pseudo-terminal has no modem lines (nor parity bits), and mono's SerialPort refuses to open one;
	/// such a device is opened through the same native helpers SerialPort uses, without the modem lines.
	/// </summary>
	public class Port
	{
		public PortConfig Cnfg = new PortConfig();
		private System.IO.Ports.SerialPort sp;
		private int fd = -1;

		[DllImport("MonoPosixHelper", SetLastError = true)]
		static extern int open_serial(string portName);
		[DllImport("MonoPosixHelper", SetLastError = true)]
		static extern bool set_attributes(int fd, int baudRate, Parity parity, int dataBits, StopBits stopBits, Handshake handshake);
		[DllImport("MonoPosixHelper", SetLastError = true)]
		static extern bool poll_serial(int fd, out int error, int timeout);
		[DllImport("MonoPosixHelper", SetLastError = true)]
		static extern int read_serial(int fd, byte[] buffer, int offset, int count);
		[DllImport("MonoPosixHelper", SetLastError = true)]
		static extern int write_serial(int fd, byte[] buffer, int offset, int count, int timeout);
		[DllImport("MonoPosixHelper", SetLastError = true)]
		static extern int close_serial(int fd);

		public bool IsOpen
		{
			get { return sp != null || fd >= 0; }
		}

		//opens the device named in Cnfg
		public bool Open()
		{
			// Releases any handle from an earlier open, so a reopen never holds two.
			Close();
			sp = new System.IO.Ports.SerialPort(Cnfg.PortName, (int)Cnfg.BaudRate, Cnfg.Parity, 8, StopBits.One);
			try
			{
				sp.Open();
				return true;
			}
			catch(IOException)
			{
				// An IOException is taken as a device SerialPort will not open, such as a
				// pseudo-terminal, so it is tried through the native helpers.
				sp = null;
				fd = openPty(Cnfg.PortName, (int)Cnfg.BaudRate);
				return fd >= 0;
			}
			catch(Exception)
			{
				sp = null;
				return false;
			}
		}

		private static int openPty(string name, int baud)
		{
			int dev;
			// Only an existing file path reaches the native open, so a COMn name or a missing
			// device gives -1.
			if(name == null || !File.Exists(name))
				return -1;
			try
			{
				dev = open_serial(name);
				// When the settings cannot be applied the descriptor is closed, so no half-set
				// device stays open.
				if(dev >= 0 && !set_attributes(dev, baud, Parity.None, 8, StopBits.One, Handshake.None))
				{
					close_serial(dev);
					dev = -1;
				}
			}
			catch(Exception)
			{
				// This also catches DllNotFoundException where MonoPosixHelper is not present.
				dev = -1;
			}
			return dev;
		}

		//true when the named device is there and can be opened
		public bool Available(string name)
		{
			bool ok;
			// Leaves Cnfg.PortName set to name and closes whatever port was open before.
			Cnfg.PortName = name;
			ok = Open();
			Close();
			return ok;
		}

		public void Close()
		{
			if(sp != null)
				sp.Close();
			sp = null;
			if(fd >= 0)
				close_serial(fd);
			fd = -1;
		}

		public bool Write(byte[] buf)
		{
			try
			{
				if(sp != null)
					sp.Write(buf, 0, buf.Length);
				else if(fd < 0 || write_serial(fd, buf, 0, buf.Length, 1000) < 0)
					return false;
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		//reads what has arrived, waiting up to timeout ms: 0 on timeout, -1 when the device is gone
		public int Read(byte[] buf, int timeout)
		{
			int err;
			int n;
			try
			{
				if(sp != null)
				{
					sp.ReadTimeout = timeout;
					return sp.Read(buf, 0, buf.Length);
				}
				if(fd < 0)
					return -1;
				// poll returns false with err 0 on a plain timeout; a nonzero err is a device
				// failure.
				if(!poll_serial(fd, out err, timeout))
					return err == 0 ? 0 : -1;
				n = read_serial(fd, buf, 0, buf.Length);
				// A read of 0 after poll has reported data means the other end hung up.
				return n > 0 ? n : -1;
			}
			catch(TimeoutException)
			{
				return 0;
			}
			catch(Exception)
			{
				return -1;
			}
		}
	}

	/// <summary>
	/// Request/reply serial link: send a request, collect the reply of a known length.
	/// </summary>
	public class SerialCom
	{
		protected Port port;
		protected int badsends;
		protected int bytestosend;
		protected Queue recv;
		protected int timeout;

		public event EventHandler Disconnect;
		public event EventHandler Reconnect;

		public SerialCom()
		{
			port = new Port();
			recv = new Queue();
			// 256 is the largest block one count byte can describe.
			bytestosend = 256;
			timeout = 500;
		}

		protected bool connected
		{
			get { return port != null && port.IsOpen; }
		}

		public static Parity getParity(int parity)
		{
			// There is no range check: any int converts, even one outside Parity.
			return (Parity)parity;
		}

		//the two address bytes, high first
		public byte[] getAddress(int address)
		{
			byte[] addr = new byte[2];
			// Example: 0x8123 gives {0x81, 0x23}; bits above the low 16 are dropped.
			addr[0] = (byte)((address >> 8) & 0xFF);
			addr[1] = (byte)(address & 0xFF);
			return addr;
		}

		//sends buf and returns the length bytes received in reply, or null when they do not come in time
		public byte[] send(byte[] buf, int length)
		{
			byte[] inbuf = new byte[4096];
			byte[] ret;
			int n;
			DateTime end;
			// The lock keeps two callers from interleaving their requests and replies.
			lock(recv)
			{
				if(port == null || !port.IsOpen)
					return null;
				//what is left of an earlier reply is not part of this one
				recv.Clear();
				// A timeout of 0 takes only what is already waiting, so this empties the device of
				// stale bytes without blocking.
				while(port.Read(inbuf, 0) > 0)
					;
				if(!port.Write(buf))
					return null;
				// There is one deadline for the whole reply, so several partial reads together
				// wait at most timeout ms (500 by default).
				end = DateTime.Now.AddMilliseconds(timeout);
				while(recv.Count < length)
				{
					n = (int)(end - DateTime.Now).TotalMilliseconds;
					if(n <= 0)
						return null;
					n = port.Read(inbuf, n);
					if(n < 0)
						return null;
					for(int i = 0; i < n; i++)
						recv.Enqueue(inbuf[i]);
				}
				// Bytes beyond length stay queued until the next send clears them.
				ret = new byte[length];
				for(int i = 0; i < length; i++)
					ret[i] = (byte)recv.Dequeue();
				return ret;
			}
		}

		//writes data to the device at start (file offset, 0x8000 on), bytestosend bytes a block:
		//cmd, count (0 = 256), address high, address low, the bytes, checksum; each block is answered by ack
		public bool sendBlock(byte cmd, byte[] data, int start, int[] counter, int ack)
		{
			int n;
			int sum;
			byte[] buf;
			byte[] addr;
			byte[] reply;
			// badsends is reset only here, so three failed blocks anywhere in the transfer end it,
			// not three per block.
			badsends = 0;
			for(int i = 0; i < data.Length; i += n)
			{
				n = Math.Min(bytestosend, data.Length - i);
				addr = getAddress(start + i + 0x8000);
				buf = new byte[n + 5];
				buf[0] = cmd;
				// Example: n = 256 casts to 0, which stands for 256 in the count byte.
				buf[1] = (byte)n;
				buf[2] = addr[0];
				buf[3] = addr[1];
				Array.Copy(data, i, buf, 4, n);
				sum = 0;
				for(int j = 0; j < n + 4; j++)
					sum += buf[j];
				// Only the low byte of the sum is sent. Example: a total of 0x10D sends 0x0D.
				buf[n + 4] = (byte)(sum % 256);
				reply = send(buf, 1);
				if(reply == null || reply[0] != ack)
				{
					//send the block again, up to three failures
					badsends++;
					if(badsends >= 3)
						return false;
					// n = 0 keeps i where it is, so the same block is sent again.
					n = 0;
					continue;
				}
				if(counter != null && counter.Length > 0)
					counter[0] = counter[0] + 1;
			}
			return true;
		}

		public void close()
		{
			if(port != null)
				port.Close();
		}

		protected void onDisconnect(EventArgs e)
		{
			if(Disconnect != null)
				Disconnect(this, e);
		}

		protected void onReconnect(EventArgs e)
		{
			if(Reconnect != null)
				Reconnect(this, e);
		}
	}
}
