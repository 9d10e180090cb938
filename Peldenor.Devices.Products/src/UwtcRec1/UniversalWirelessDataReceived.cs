/*
 * Event arguments that carry one decoded wireless packet to handlers of the receiver's
 * WirelessDataReceived event.
 */
using System;

namespace Peldenor.Devices.Products.UwtcRec1
{
    public class UniversalWirelessDataReceived : EventArgs
    {
        public UniversalWirelessDataReceived(UniversalWirelessDataPacket packet)
        {
            Packet = packet;
        }

        public UniversalWirelessDataPacket Packet { get; private set; }
    }
}
