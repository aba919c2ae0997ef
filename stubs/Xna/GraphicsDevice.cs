// Stand-in for the XNA Framework 3.1 graphics device and the states this code sets on it. There is
// no graphics hardware behind it: it draws nothing, holds the render state it is given and sizes
// its viewport to the control behind the presentation window handle. Viewport.Unproject does the
// real math.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum MultiSampleType
    {
        None = 0,
        EightSamples = 8
    }

    public enum FillMode
    {
        Point = 1,
        WireFrame = 2,
        Solid = 3
    }

    public class PresentationParameters
    {
        public IntPtr DeviceWindowHandle { get; set; }
        public int MultiSampleQuality { get; set; }
        public MultiSampleType MultiSampleType { get; set; }
    }

    public class RenderState
    {
        public FillMode FillMode { get; set; }

        internal RenderState()
        {
            FillMode = FillMode.Solid;
        }
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public float MinDepth;
        public float MaxDepth;

        /// <summary>
        /// Maps a screen point (pixels, depth in MinDepth..MaxDepth) back through the inverse of
        /// world * view * projection, dividing by w.
        /// </summary>
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix inverse = Matrix.Invert(world * view * projection);

            float x = (source.X - X) / Width * 2.0f - 1.0f;
            float y = -((source.Y - Y) / Height * 2.0f - 1.0f);
            float z = (source.Z - MinDepth) / (MaxDepth - MinDepth);

            Vector3 result = Vector3.Transform(new Vector3(x, y, z), inverse);
            float w = x * inverse.M14 + y * inverse.M24 + z * inverse.M34 + inverse.M44;
            return result / w;
        }
    }

    public class GraphicsDevice
    {
        private readonly PresentationParameters _presentationParameters;
        private readonly RenderState _renderState = new RenderState();

        public GraphicsDevice(PresentationParameters presentationParameters)
        {
            _presentationParameters = presentationParameters;
        }

        public PresentationParameters PresentationParameters
        {
            get { return _presentationParameters; }
        }

        public RenderState RenderState
        {
            get { return _renderState; }
        }

        /// <summary>The client area of the device window as it is now.</summary>
        public Viewport Viewport
        {
            get
            {
                Size size = Control.FromHandle(_presentationParameters.DeviceWindowHandle).ClientSize;
                Viewport viewport = new Viewport();
                viewport.Width = size.Width;
                viewport.Height = size.Height;
                viewport.MaxDepth = 1.0f;
                return viewport;
            }
        }
    }
}
