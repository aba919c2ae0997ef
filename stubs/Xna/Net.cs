// Stand-in for the XNA Framework 3.1 networking and gamer services types this code names: a packet
// writer that buffers what is written, and the presence mode enum. No Live service is reached.
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode
    {
        None,
        Score,
        Level,
        Stage,
        Paused
    }
}
