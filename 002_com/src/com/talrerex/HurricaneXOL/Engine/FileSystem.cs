using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using com.talrerex.HurricaneXOL.Engine.Packing;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.Engine
{
	/// <summary>
	/// File system. Default base root is Content.
	/// </summary>
	public class FileSystem
	{

		// default data paths
		public static string BaseRoot = "Content/";
		public static string RenderableRoot = "data/Renderables/";
		public static string MaterialRoot = "data/materials/";
		public bool IsPackingMode;
		private PackingOptions DefaultPackOption { get; set; }


        public PackingOptions GetPackingOptionsFromString(String optionsstring)
        {
            switch (optionsstring)
            {
                case "Default":
                    return PackingOptions.Default;

                case "Material":
                    return PackingOptions.Material;

                case "Renderable":
                    return PackingOptions.Renderable;

                case "UI":
                    return PackingOptions.UI;

                case "Skeleton":
                    return PackingOptions.Skeleton;

                case "A3D":
                    return PackingOptions.A3D;

                case "Gamedata":
                    return PackingOptions.Gamedata;

                case "Scene":
                    return PackingOptions.Scene;

                case "Sfx":
                    return PackingOptions.Sfx;

                case "Misc":
                case "Mix":
                    return PackingOptions.Misc;

                default:
                    return PackingOptions.Default;
            }
        }

		private static FileSystem _instance = new FileSystem ();
        
		/// <summary>
		/// Sets the paths mapping. e.g. PackingOptions.Material -> PackingOptions.Default
		/// </summary>
        public Dictionary<PackingOptions, PackingOptions> Remap = new Dictionary<PackingOptions, PackingOptions>
        {
            {PackingOptions.Default , PackingOptions.Default},
            {PackingOptions.Material , PackingOptions.Default},
            {PackingOptions.Renderable , PackingOptions.Default},
            {PackingOptions.UI, PackingOptions.Default},
            {PackingOptions.Skeleton, PackingOptions.Default},
            {PackingOptions.A3D , PackingOptions.Default},
            {PackingOptions.Gamedata, PackingOptions.Default},
            {PackingOptions.Scene, PackingOptions.Default},
            {PackingOptions.Sfx, PackingOptions.Default},
            {PackingOptions.Misc, PackingOptions.Default},
        };
		
		/// <summary>
		/// Set path options, relative to the first path.
		/// </summary>
		/// <param name="option">PackingOptions.</param>
		/// <param name="content">Content.</param>
		public void SetContentFile(PackingOptions option, string content, bool needcheck)
		{

			if(string.IsNullOrEmpty(content))
			{
				if(_packers.ContainsKey(option))
				{
					_packers[option].CloseGameDataPack();
				}
				
				Remap[option] = PackingOptions.Default;
				return;
			}
			// file exist in here
			if(File.Exists(content))
			{
				// use this option to be new option
				Remap[option] = option;
				if(_packers.ContainsKey(option))
				{
					_packers[option].CloseGameDataPack();
					_packers[option].ContentFile = content;
					if(needcheck)
						_packers[option].CheckGameDataStream();
				}
				else
				{
					ContentPacker p = new ContentPacker();
					p.ContentFile = content;
					_packers.Add(option, p);
					if(needcheck)
						p.CheckGameDataStream();
				}
			}
			else
				Log.Instance.Error(Log.Category.Content, "file {0} does not exist!", content);
		}
		
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static FileSystem Instance 
		{
			get 
			{
				return _instance;
			}
		}
		
		
		
		/// <summary>
		/// A instance of file system.
		/// </summary>
		FileSystem()
		{
			DefaultPackOption = PackingOptions.Default;
		}

		private Dictionary<PackingOptions,ContentPacker> _packers = new Dictionary<PackingOptions, ContentPacker>();
		
		
		public Stream LoadStream(PackingOptions option, string path)
		{
			return LoadStreamImpl(this.Remap[option], path);
		}
		
		/// <summary>
		/// Deserialize from the Content base folder directly with path
		/// i.e. path = textures/chibi.png --> Content/textures/chibi.png
		/// </summary>
		/// <param name="path">Path.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T Deserialize<T>(string path) where T : class
		{
			return this.Deserialize<T>(PackingOptions.Default, path);
		}
		
		/// <summary>
		/// Deserialize an object of type T form option's data path.
		/// When use Package, will use full path instead of relative path.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T Deserialize<T>(PackingOptions option, string path) where T : class
		{
			T obj; 
			
			try
			{
				using(var stream = LoadStream(option, path))
				{
					if(stream == null)
						return default(T);
				
					XmlSerializer serializer = new XmlSerializer(typeof(T));
				
					obj = serializer.Deserialize(stream) as T;
				}
			}
			catch(Exception ex)
			{
				Log.Instance.Error("Load {0} failed with error {1}, \r\b Internal Error: {2} \t Stack: {3}", path, ex.Message, ex.InnerException == null ? "NIL" : ex.InnerException.Message, ex.InnerException == null ? ex.StackTrace : ex.InnerException.StackTrace);
				return default(T);
			}
			
			return obj;
		}
		
		/// <summary>
		/// Loads the from stream.
		/// </summary>
		/// <returns>The from stream.</returns>
		/// <param name="path">Path.</param>
		private Stream LoadStreamImpl(PackingOptions option, string path)
		{
			if(IsPackingMode)
			{
				if(_packers.ContainsKey(option))
					return _packers[option].DeserializeGameDataStream(path);
				
				Log.Instance.Info("LoadStreamImpl Error {0}", path);
				return null;
			}
			
			var p = File.Exists(BaseRoot + path) ? BaseRoot + path : path;
			FileStream stream = null;
			
			if(FileExist(option, path))
				stream = new FileStream(p, FileMode.Open, FileAccess.Read);
			
			return stream;
		}
				
		/// <summary>
		/// determine the file representation exist or not
		/// </summary>
		/// <param name="path"></param>
		/// <returns>true if file exist</returns>
		public bool FileExist(PackingOptions option, string path)
		{
			if(IsPackingMode && _packers.ContainsKey(Remap[option]))
				return _packers[Remap[option]].FileExist(path);
			
			return File.Exists(path) || File.Exists(BaseRoot+path);
		}
		
		/// <summary>
		/// Get all paths relative to base root.
		/// </summary>
		/// <returns>The files.</returns>
		/// <param name="path">Path.</param>
		public List<string> GetFiles(PackingOptions option, string path)
		{
			if(IsPackingMode)
			{
				if(_packers.ContainsKey(Remap[option]))
					return _packers[Remap[option]].GetFiles(path);
				else
					return null;
			}
			
			var paths = new List<string>();
			var files = Directory.GetFiles(BaseRoot+path);
			foreach(var f in files)
			{
				paths.Add(f.Replace(BaseRoot, ""));	
			}
			return paths;
		}
		
		/// <summary>
		/// Loads the UI stream. This function returns the assets stream.
		/// </summary>
		/// <returns>The UI stream.</returns>
		/// <param name="xmlfilename">Xmlfilename.</param>
		public Stream LoadUIStream(string xmlfilename)
		{
			return LoadStream(PackingOptions.UI, string.Format("uidata/{0}", xmlfilename));
		}

		/// <summary>
		/// Gets the path. this function will also determine whether in-pack mode or not.
		/// </summary>
		/// <returns>The path.</returns>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public string GetPath(string format, params object[] args)
		{
			return GetPath(DefaultPackOption, format, args);
		}
		
		/// <summary>
		/// Gets the path. will also determine package category.
		/// </summary>
		/// <returns>The path.</returns>
		/// <param name="category">Category.</param>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public string GetPath(PackingOptions category, string format, params object[] args)
		{
			if(_packers.ContainsKey(category))
				return string.Format(format, args);

			return string.Format("{0}{1}", BaseRoot, string.Format (format, args));
		}
		
		/// <summary>
		/// Gets the texture path.
		/// </summary>
		/// <returns>The texture path.</returns>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public string GetTexturePath(string format, params object[] args)
		{
			return string.Format ("{0}", string.Format (format, args));
		}
		
		/// <summary>
		/// Gets the data path.
		/// </summary>
		/// <returns>The data path.</returns>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public string GetDataPath(string format, params object[] args)
		{
			return string.Format ("data/{0}", string.Format (format, args));
		}

		/// <summary>
		/// Gets the texture path relative to game data root.
		/// </summary>
		/// <returns>The texture path relative.</returns>
		/// <param name="path">Path.</param>
		public string GetTexturePathRelative(string path)
		{
			return string.Format("data/textures/{0}", path);
		}
		

		/// <summary>
		/// Gets the path relative to the UI data root.
		/// </summary>
		/// <returns>The UI path relative.</returns>
		/// <param name="path">Path.</param>
		public string GetUIPathRelative(string path)
		{
			return string.Format("uidata/{0}", path);
		}
		
		/// <summary>
		/// Gets the user interface texture path relative.
		/// </summary>
		/// <returns>The user interface texture path relative.</returns>
		/// <param name="file">File.</param>
		public string GetUITexPathRelative(String file)
		{
			return string.Format("uidata/textures/{0}", file);
		}

		/// <summary>
		/// Gets the material path relative.
		/// </summary>
		/// <returns>The material path relative.</returns>
		/// <param name="file">File.</param>
		public string GetMaterialPathRelative(String file)
		{
			if (file.Contains("materials") || file.Contains("object"))
			{
				if (file.Contains(".mtl"))
				{
					return file;
				}
			}
			
			if (file.Contains ("materials")) {
				return string.Format("{0}.mtl", file);
			}

			if (file.Contains ("object")) {
				return string.Format("{0}.mtl", file);
			}

			return string.Format("{0}{1}.mtl", MaterialRoot, file);
		}
	}
}
