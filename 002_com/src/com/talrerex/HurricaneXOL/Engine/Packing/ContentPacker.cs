/*
 * Reads named entries out of one pack file that is opened on first use and kept open.
 * CheckGameDataStream parses the header into a table of lowercased names. Each read method then
 * seeks the shared stream to an entry's offset and inflates it with GZip. It returns an object
 * deserialized from XML, an XmlDocument or a raw stream; encrypted entries are read whole and
 * passed through Decrypto first. Requested names are lowercased, and a missing name yields null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.Engine.Packing
{
    public class ContentPacker
    {
        /// <summary>
        /// Path of the pack file; it must be set before the first lookup, because
        /// CheckGameDataStream opens it.
        /// </summary>
        public string ContentFile{get;set;}
        /// <summary>
        /// Keys are lowercased entry names, plus any backslash aliases added by EnableWinSlash.
        /// </summary>
        private Dictionary<string, GameDataPackInfo> _gameDataPackInfoDic;

        private Stream _gameDataStream;
        private PackingUtil.DataEncrypt _de;

        public static ContentPacker Instance
        {
            get { return _instance; }
        }
        private static ContentPacker _instance = new ContentPacker();

        internal ContentPacker()
	    {
		
	    }

        /// <summary>
        /// Adds a backslash form of every key as an alias for the same entry, so "ui/main.xml" also
        /// becomes reachable as "ui\main.xml". The table must already be loaded, and reopening
        /// after CloseGameDataPack rebuilds it without these aliases.
        /// </summary>
        public void EnableWinSlash()
        {
            // Pairs are collected first because adding to the dictionary while enumerating its
            // keys would throw.
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            foreach (string key in _gameDataPackInfoDic.Keys)
            {
                string temp = key.Replace("/", "\\");
                if (tempDic.ContainsKey(key) == false)
                {
                    tempDic[key] = temp;
                }
            }

            foreach (string key in tempDic.Keys)
            {
                // Keys without a slash map to themselves and are skipped here, as are aliases
                // already present.
                if (_gameDataPackInfoDic.ContainsKey(tempDic[key]) == false)
                {
                    _gameDataPackInfoDic.Add(tempDic[key], _gameDataPackInfoDic[key]);
                }
            }
        }

        public bool FileExist(string path)
        {
            CheckGameDataStream();
            
            return _gameDataPackInfoDic.ContainsKey(path.ToLower());
        }

        public T DeserializeGameData<T>(string filename) where T : class
        {
	        CheckGameDataStream();
            GameDataPackInfo packInfo;
            
	        if (_gameDataPackInfoDic.TryGetValue(filename.ToLower(), out packInfo) == false)
		        return null;

	        _gameDataStream.Seek(packInfo.offset, SeekOrigin.Begin);
	        // leaveOpen is true so closing the GZip wrapper leaves the shared pack stream open for
	        // later reads.
	        GZipStream compressedStream = new GZipStream(_gameDataStream, CompressionMode.Decompress, true);
	        System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(T));

	        T t = ser.Deserialize(compressedStream) as T;
	        compressedStream.Close();

	        return t;
        }

        public XmlDocument DeserializeGameDataXml(string filename)
        {
            CheckGameDataStream();
            GameDataPackInfo packInfo;

            if (_gameDataPackInfoDic.TryGetValue(filename.ToLower(), out packInfo) == false)
                return null;

            _gameDataStream.Seek(packInfo.offset, SeekOrigin.Begin);
            GZipStream compressedStream = new GZipStream(_gameDataStream, CompressionMode.Decompress, true);
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading fetches no external DTDs or entities referenced by the
            // packed XML.
            doc.XmlResolver = null;
            doc.Load(compressedStream);
            compressedStream.Close();
            
            return doc;
        }

        public Stream DeserializeGameDataStream(string filename)
        {
            CheckGameDataStream();
            GameDataPackInfo packInfo;
            
            if (_gameDataPackInfoDic.TryGetValue(filename.ToLower(), out packInfo) == false)
                return null;
            
            Log.Instance.Info("DeserializeGameDataStream{0}", filename);
            _gameDataStream.Seek(packInfo.offset, SeekOrigin.Begin);
            GZipStream compressedStream = new GZipStream(_gameDataStream, CompressionMode.Decompress, true);
            // For an encrypted entry, size is the number of inflated bytes to read; if the stream
            // ends early the loop stops and the rest of the buffer stays zero.
            if (packInfo.encrypt)
            {
                byte[] data = new byte[packInfo.size];
                int read = 0;
                while (read < packInfo.size)
                {
                    int count = compressedStream.Read(data, read, packInfo.size - read);
                    if (count <= 0)
                        break;
                    read += count;
                }
                compressedStream.Close();
                return new MemoryStream(_de.Decrypto(data));
            }
            // An unencrypted entry comes back as a live view over the shared pack stream, so the
            // caller must finish with it before another entry is read.
            return compressedStream;
        }

        private struct GameDataPackInfo
        {
            public string name;
            public bool encrypt;
            /// <summary>
            /// Byte position of the entry's GZip data, measured from the start of the pack file.
            /// </summary>
            public int offset;
            public int size;
            public int compressedSize;
        }

        /// <summary>
        /// Returns every key that contains the lowercased argument anywhere, so "ui" matches both
        /// "ui/a.xml" and "menu/ui.xml"; the table must already be loaded.
        /// </summary>
        public List<string> GetFiles(string pathname)
        {
            List<string> list = new List<string>();
            foreach (var key in _gameDataPackInfoDic.Keys)
            {
                if (key.Contains(pathname.ToLower()))
                {
                    list.Add(key);
                }
            }
            return list;
        }

        public void CheckGameDataStream()
        {
            if(_gameDataStream != null)
            {
                return;
            }

            _gameDataStream = File.Open(ContentFile, FileMode.Open, FileAccess.Read);
            // After a skipped 7-byte header come an Int32 entry count and, per entry, a
            // length-prefixed name, an encrypt flag, and Int32 offset, size and compressed size.
            _gameDataStream.Seek(7, SeekOrigin.Current);
            BinaryReader br = new BinaryReader(_gameDataStream);
            int fileNumber = br.ReadInt32();
            _gameDataPackInfoDic = new Dictionary<string, GameDataPackInfo>(fileNumber);
			
            for(int i = 0; i < fileNumber;i ++)
            {
                GameDataPackInfo packInfo = new GameDataPackInfo();
                string name = br.ReadString();
                packInfo.name = name.ToLower();
                packInfo.encrypt = br.ReadBoolean();
                packInfo.offset = br.ReadInt32();
                packInfo.size = br.ReadInt32();
                packInfo.compressedSize = br.ReadInt32();

                // A duplicate name, even one differing only in case, makes Add throw.
                _gameDataPackInfoDic.Add(name.ToLower(), packInfo);
            }
            _de = new PackingUtil.DataEncrypt();
        }

        /// <summary>
        /// After closing, the next lookup reopens the file and rereads the table.
        /// </summary>
        public void CloseGameDataPack()
        {
            if(_gameDataStream != null)
            {
                _gameDataStream.Close();
                _gameDataStream = null;
            }
        }
    }
}
