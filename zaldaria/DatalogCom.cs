/*
 * A serial link for datalogging that configures and opens the inherited port, then sends command
 * blocks through SerialCom.send.
 */
namespace zaldaria {
    using SerialPorts;

    public class DatalogCom : SerialCom {
        public DatalogCom() {
        }

        /// <summary>
        /// The baud integer is cast directly to LineSpeed, and parity is mapped by getParity; the
        /// result is whatever port.Open returns.
        /// </summary>
        public virtual bool connectToEcu(string com, int baud, int parity) {
            base.port.Cnfg.BaudRate = ((LineSpeed)baud);
 
            base.port.Cnfg.PortName = com;
            base.port.Cnfg.Parity = getParity(parity);
            base.port.Cnfg.ReceiveMode = true;
            return base.port.Open();
        }

        public virtual byte[] sendBlock1b(byte[] commands) {
            return send(commands, commands.Length);
        }

        /// <summary>
        /// Passes twice the array length to send, for example 6 for a 3-byte command.
        /// </summary>
        public virtual byte[] sendBlock2b(byte[] commands) {
            return send(commands, commands.Length * 2);
        }
    }
}
