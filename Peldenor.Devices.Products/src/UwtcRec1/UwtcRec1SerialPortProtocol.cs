/*
 * Binds the abstract receiver protocol to a SerialPort. The data event, byte count, open state and
 * reads all delegate to the SerialPort property, which must be set before they are used.
 */
using System.IO.Ports;

namespace Peldenor.Devices.Products.UwtcRec1
{
    public class UwtcRec1SerialPortProtocol : UwtcRec1Protocol
    {
        public override event SerialDataReceivedEventHandler DataReceived
        {
            // Handlers attach directly to the port's DataReceived event, which SerialPort raises
            // on a secondary thread.
            add { SerialPort.DataReceived += value; }
            remove { SerialPort.DataReceived -= value; }
        }

        public SerialPort SerialPort { get; set; }

        public override int BytesToRead
        {
            get { return SerialPort.BytesToRead; }
        }

        public override bool IsOpen
        {
            get { return SerialPort.IsOpen; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return SerialPort.Read(buffer, offset, count);
        }
    }
}
