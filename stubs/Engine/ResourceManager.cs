// Stand-in for the engine's resource manager and effect instances. There is no sound bank and no
// renderer: an effect instance is the effect file read as XML through the file system, which
// keeps whether it is active and for how long it has run.
using System;
using System.IO;
using System.Xml;
using com.talrerex.HurricaneXOL.Engine;
using Engine.Device;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Engine
{
    public class ResourceManager
    {
        public ResourceManager(DeviceManager deviceMgr, AudioEngine audioEngine)
        {
        }

        /// <summary>No sound bank is loaded: the stand-in has no audio device.</summary>
        public void InitSoundResource()
        {
        }

        /// <summary>
        /// The name is used as a path when that file exists, else data/sfx/name.sfx; null when
        /// neither exists. A file that is not XML throws.
        /// </summary>
        public ISFXSystemInstance GetSFXSystemInstanceFromFileByName(string name)
        {
            FileSystem fs = FileSystem.Instance;
            string path = fs.FileExist(PackingOptions.Sfx, name) ? name : string.Format("data/sfx/{0}.sfx", name);
            if (!fs.FileExist(PackingOptions.Sfx, path))
            {
                return null;
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (Stream stream = fs.LoadStream(PackingOptions.Sfx, path))
            {
                doc.Load(stream);
            }
            return new SFXSystemInstance(doc);
        }
    }

    public class SFXSystemInstance : ISFXSystemInstance
    {
        private readonly XmlDocument _document;
        private bool _active;
        private float _time;

        public SFXSystemInstance(XmlDocument document)
        {
            _document = document;
        }

        public XmlDocument Document { get { return _document; } }

        /// <summary>Seconds run while active.</summary>
        public float Time { get { return _time; } }

        public bool IsActive { get { return _active; } }

        public void Activate()
        {
            _active = true;
        }

        public void Deactivate()
        {
            _active = false;
        }

        public void Update(float deltaTime, ViewState viewState)
        {
            if (_active)
            {
                _time += deltaTime;
            }
        }

        // The editor does not reach the effect's nodes and data; the stand-in does not model them.
        public void ActiveNode(string name, bool active) { throw new NotSupportedException(); }
        public int GetDataHandleByID(int dataID) { throw new NotSupportedException(); }
        public void SetData(int handle, Vector3 v) { throw new NotSupportedException(); }
        public bool GetData(int handle, ref Vector3 outResult) { throw new NotSupportedException(); }
        public int GetNodeIndexByNameID(int nameID) { throw new NotSupportedException(); }
        public void ClearAllRPC() { throw new NotSupportedException(); }
    }
}
