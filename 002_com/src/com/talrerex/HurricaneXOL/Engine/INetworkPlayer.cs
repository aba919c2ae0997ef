/*
 * Declares a network player that can be given an XNA packet to send.
 */
using Microsoft.Xna.Framework.Net;

namespace com.talrerex.HurricaneXOL.Engine
{
    public interface INetworkPlayer
    {
        void Send(PacketWriter pack);
    }
}
