// Stand-in for the engine's settings and device manager. Settings are read from an XML file when
// it exists, else they are the defaults; the device manager hands out the device that the XNA
// device manager creates when the game runs.
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Engine
{
    public class Settings
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public bool SSAO { get; set; }

        public Settings()
        {
            BackBufferWidth = 1280;
            BackBufferHeight = 720;
        }

        /// <summary>An absent file gives the defaults.</summary>
        public static Settings Load(string path)
        {
            if (!File.Exists(path))
            {
                return new Settings();
            }

            using (FileStream stream = File.OpenRead(path))
            {
                return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
            }
        }
    }
}

namespace Engine.Device
{
    public class DeviceManager
    {
        private readonly GraphicsDeviceManager _graphics;

        public DeviceManager(GraphicsDeviceManager graphics, Settings settings)
        {
            _graphics = graphics;
        }

        /// <summary>Null until the game runs.</summary>
        public GraphicsDevice GraphicsDevice
        {
            get { return _graphics.GraphicsDevice; }
        }
    }
}
