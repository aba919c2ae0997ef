// Stand-in for the XNA Framework 3.1 game loop: Game, its window, GameTime, GraphicsDeviceManager
// and the device settings it hands out before creating the device. The window is a hidden Windows
// Forms form; Run creates the device, calls Initialize, then pumps messages and calls Update and
// Draw with the real elapsed time, about 60 times a second, until Exit.
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        private readonly TimeSpan _elapsedGameTime;

        public GameTime(TimeSpan elapsedGameTime)
        {
            _elapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime
        {
            get { return _elapsedGameTime; }
        }
    }

    public class GameWindow
    {
        private readonly Form _form = new Form();

        /// <summary>The form is never shown; reading Handle creates its window.</summary>
        public IntPtr Handle
        {
            get { return _form.Handle; }
        }
    }

    public class Game
    {
        private static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        private GameWindow _window;
        private volatile bool _exiting;

        internal GraphicsDeviceManager GraphicsDeviceManager;

        public GameWindow Window
        {
            get
            {
                if (_window == null)
                {
                    _window = new GameWindow();
                }
                return _window;
            }
        }

        public void Run()
        {
            if (GraphicsDeviceManager != null)
            {
                GraphicsDeviceManager.CreateDevice();
            }

            Initialize();

            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero;
            while (!_exiting)
            {
                Application.DoEvents();
                if (_exiting)
                {
                    break;
                }

                TimeSpan now = clock.Elapsed;
                // XNA's Game by default uses a fixed step, passing TargetElapsedTime (1/60 s) as
                // ElapsedGameTime and calling Update again to catch up. This stub calls Update
                // once per pass with the measured time since the last pass, so the value varies
                // from pass to pass.
                GameTime gameTime = new GameTime(now - last);
                last = now;

                Update(gameTime);
                if (_exiting)
                {
                    break;
                }
                Draw(gameTime);

                TimeSpan rest = FrameTime - (clock.Elapsed - now);
                if (rest > TimeSpan.Zero)
                {
                    Thread.Sleep(rest);
                }
            }
        }

        public void Exit()
        {
            _exiting = true;
        }

        /// <summary>
        /// In XNA the base Initialize also initializes the game's components and then calls
        /// LoadContent; here it does nothing, and there is no LoadContent.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }
    }

    public class GraphicsDeviceInformation
    {
        private readonly PresentationParameters _presentationParameters = new PresentationParameters();

        public PresentationParameters PresentationParameters
        {
            get { return _presentationParameters; }
        }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        private readonly GraphicsDeviceInformation _information;

        public PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation information)
        {
            _information = information;
        }

        public GraphicsDeviceInformation GraphicsDeviceInformation
        {
            get { return _information; }
        }
    }

    public class GraphicsDeviceManager
    {
        private readonly Game _game;
        private GraphicsDevice _device;

        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        public GraphicsDeviceManager(Game game)
        {
            _game = game;
            game.GraphicsDeviceManager = this;
        }

        /// <summary>Null until the game runs.</summary>
        public GraphicsDevice GraphicsDevice
        {
            get { return _device; }
        }

        /// <summary>The device renders into the game's window unless a handler picks another.</summary>
        internal void CreateDevice()
        {
            GraphicsDeviceInformation information = new GraphicsDeviceInformation();
            information.PresentationParameters.DeviceWindowHandle = _game.Window.Handle;

            EventHandler<PreparingDeviceSettingsEventArgs> handler = PreparingDeviceSettings;
            if (handler != null)
            {
                handler(this, new PreparingDeviceSettingsEventArgs(information));
            }

            _device = new GraphicsDevice(information.PresentationParameters);
        }
    }
}
