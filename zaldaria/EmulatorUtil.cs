using System;
using SerialPorts;
using System.Threading;
using System.Windows.Forms;

namespace zaldaria
{
	/// <summary>
	/// Summary description for EmulatorUtil.
	/// </summary>
	public class EmulatorUtil : SerialCom
	{
		protected bool sending;
		protected bool lookforconnect;
		protected bool runthread;

		//comThreadMethod
		//begin a thread - we want to poll the comm port
		//if we did not receive a response in our interval
		//(2 seconds), the thread should kill the port
		//and let the user specifically reconnect, or

		protected void eventThread()
		{
			byte[] buff;
			bool found;
			byte[] tempbuff;
			EventArgs e;
			EventArgs m;
			EventArgs a;

			// closeAll clears runthread. The loop exits after its current sleep, up to 2 s later.
			while(runthread)
			{
				//first if we are connected we want to do a heartbeat type thing
				//just to make sure we are connected to the calculator, otherwise
				//close it.
				if(sending == false && connected == true && lookforconnect == false)
				{
					sending = true;
					buff = new byte[2];
					buff[0] = 0x6b;
					buff[1] = 0x61;
					// The second argument is the reply length. No reply byte closes the port,
					// raises onDisconnect and starts the reconnect search.
					tempbuff = this.send(buff, 1);
					sending = false;
					
					if(tempbuff == null)
					{
						e = new EventArgs();
						this.close();
						onDisconnect(e);
						
						//look for re-connect
						lookforconnect = true;
					}
				}

				//now, if we are disconnected we want to see if we can find another calc?
				if(sending == false && connected == false && lookforconnect == true && port != null && port.Cnfg.PortName != null)
				{
					// The search tries 115200 first, then 920000. onReconnect is raised only for
					// an available port that is not open. The port itself is not opened here.
					port.Cnfg.BaudRate = LineSpeed.Baud_115200;
					
					port.Cnfg.Parity = SerialCom.getParity(0);
					port.Cnfg.ReceiveMode = true;
					
					found = false;
					if(port != null && !port.IsOpen && port.Available(port.Cnfg.PortName))
					{
						a = new EventArgs();

						onReconnect(a);
						lookforconnect = false;
						found = true;
					}

					if(!found)
					{
						port.Cnfg.BaudRate = LineSpeed.Baud_920000;
					}
					
					if(port != null && !port.IsOpen && !found && port.Available(port.Cnfg.PortName))
					{
						m = new EventArgs();

						onReconnect(m);
						lookforconnect = false;
					}
				}
				
				Thread.Sleep(2000);
			}
		}


		public EmulatorUtil()
		{
			Thread portthr = null;
			runthread = true;
			lookforconnect = true;
			sending = false;

			//start the thread
			portthr = new Thread(new ThreadStart(this.eventThread));
			portthr.Priority = ThreadPriority.BelowNormal;
			portthr.Start();
		}

		public virtual bool testConnect(string com)
		{
			byte[] buff = null;
			byte[] temp = null;

			port.Cnfg.BaudRate = LineSpeed.Baud_115200;
			port.Cnfg.PortName = com;
			port.Cnfg.Parity = SerialCom.getParity(0);
			port.Cnfg.ReceiveMode = true;

			if(port.Open())
			{
				buff = new byte[2];
				buff[0] = 0x56;
				buff[1] = 0x56;
				// Expects a 3-byte reply. With no reply the port is reopened at 920000 and tried
				// once more.
				temp = this.send(buff, 3);
				if(temp == null)
				{		
					port.Close();

					port.Cnfg.BaudRate = LineSpeed.Baud_920000;

					if(port.Open())
					{
						temp = this.send(buff, 3);
						if(temp == null)
						{
							port.Close();
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				// A successful test stops the background reconnect search.
				lookforconnect = false;
				return true;
			}
			
			return false;
		}

		public void closeAll()
		{
			byte[] buff = null;
			byte[] temp = null;

			// The stop flag is set before the goodbye packet, and the packet's reply is ignored.
			runthread = false;

			//Send the goodbye packet
			if(port!=null)
			{
				buff = new byte[3];
				buff[0] = 0x53;
				buff[1] = 0x07;
				buff[2] = 90;
				temp = this.send(buff, 1);
			}

			this.close();
			recv.Clear();
		}

		//stuff specific to burn requests

		//read block will only need length to read, allocated earlier
		public virtual byte[] readBlock(int start, int length, int[] counter)
		{
			int i;
			byte[] read;
			byte[] buf;			
			int sum;
			int numsent;
			byte[] temp;			
			byte[] wrtbuf = null;
			byte[] ret = null;
			byte[] addr;

			//nothing to read without a connection
			if(connected == false)
			{
				return null;
			}

			//wait for any other transfer to finish
			while(sending)
			{
				System.Threading.Thread.Sleep(10);
			}

			//State Variable
			sending = true;
			//dont want a bunch of crap over our comms
			recv.Clear();
			//record how many 255 byte req have failed
			badsends = 0;

			i = 0;

			//0x8000 always needs to be added.
			int address = start+32768;

			//the size to request at any given time
			numsent = 255;

			//allocate out file
			ret = new byte[length];
			ret.Initialize();

			//buffer which will hold our write request
			//the same could also serve as a read
			//because each is of the same size(byte-wise)
			//everything is reallocated only once
			buf = new byte[Constants.BYTE_WRITE_REQ];

			//while we dont have all of the bytes
			for(i = 0; i < length; i += numsent)
			{
				addr = getAddress(address);

				//0x52 is our read from flash emulator command
				buf[0] = (byte)0x52;
				//then the amount of bytes
				buf[1] = (byte)numsent;
				//now address
				buf[2] = addr[0];
				buf[3] = addr[1];
				//padding byte, then the checksum
				buf[4] = (byte)0;
				// Checksum of count, command and address bytes, modulo 256. For example, 255 +
				// 0x52 + 0x81 + 0x00 = 466, which gives 210.
				sum = (numsent + 0x52 + addr[0] + addr[1])%256;
				// buf holds 6 bytes, so the checksum sits at index 5, after the padding byte.
				buf[buf.Length-1] = (byte)sum;

				//handle case where we have a fringe element
				if(((length-i) <= numsent))
				{
					// The reply length is the remaining data plus one trailing checksum byte.
					wrtbuf = this.send(buf, length-i+1);
				}
				else
				{
					wrtbuf = this.send(buf, numsent+1);
				}

				//no reply in time
				if(wrtbuf == null)
				{
					// sending is cleared before the early return, so the heartbeat and later
					// transfers are not blocked.
					sending = false;
					return null;
				}

				//verify checksum as well
				sum = 0;
				// The copy stops at ret.Length, so a short final chunk never writes past the
				// buffer.
				for(int j = 0; j < wrtbuf.Length-1 && j+i < ret.Length; j++)
				{
					sum = sum + wrtbuf[j];
					ret[j+i] = wrtbuf[j];
				}
				
				//fix checksum boundary
				sum = sum % 256;
				// A mismatch only shows a message and the data is kept. The last chunk is never
				// checked.
				if(sum != (wrtbuf[wrtbuf.Length-1]) && i+numsent < length)
				{
					System.Windows.Forms.MessageBox.Show("my chk: " + sum + ", returned chk: " + wrtbuf[wrtbuf.Length-1]);
				}
				//we lose the pointer because we need to store these values away
				wrtbuf = null;
				
				address = address + numsent;

				//update the state variable
				if(counter != null && counter.Length > 0)
				{
					// counter[0] counts the chunks read, one per 255-byte request.
					counter[0] = counter[0] + 1;
				}
			}//end for loop
			
			sending = false;
			return ret;
		}

		public virtual bool writeInitialBlock(byte[] bytes, int start, int[] counter)
		{
			bool returnVal;
			returnVal = sendBlock(0x57, 
								  bytes, 
								  start, 
								  counter,
								  79);
			return returnVal;
		}

		public virtual bool writeHiddenBlock(byte[] bytes, int start, int[] counter)
		{
			bool returnVal;
			returnVal = sendBlock(0x57, 
								  bytes, 
								  start, 
								  counter,
								  79);
			return returnVal;
		}

		public virtual int getNumIterations(byte[] bytes)
		{
			return bytes.Length / bytestosend;
		}
	}

	public class Constants
	{
		//read request: command, count, address high, address low, padding, checksum
		public const int BYTE_WRITE_REQ = 6;
	}
}
