/*
 * Editor build helpers that work on XML data files. BuildFXC reads the effect list under the
 * content root and writes a batch script that clears compiled shaders, compiles each shader with
 * fxc and copies sources into a preload folder; EvaluateRelativePath makes every path in it
 * relative to the script's folder. ProcessPreloadingSetDumpFile walks each arena in a loading-set
 * file and calls ScanEffectFile for each of the arena's effects, which adds the meshes and
 * textures that effect uses to shared lists. It then writes the merged lists back into the same
 * file. The two attribute readers give defaults for missing attributes.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace EditorCommon
{
    public class Utility
    {
        /// <summary>
        /// Counts the leading path segments that match case-insensitively, writes one '..' for each
        /// remaining segment of the base folder (or '.' when the base is an ancestor), then appends
        /// the target's remaining segments. Example: base C:\Game\Tools and target
        /// C:\Game\data\shaders\a.fx share two segments, giving ..\data\shaders\a.fx. Paths with no
        /// common first segment are returned unchanged and absolute.
        /// </summary>
        static string EvaluateRelativePath(string mainDirPath, string absoluteFilePath)
        {
            // Separators are trimmed first so that a trailing backslash, like the one on the
            // shader folder, does not produce an empty last segment. Both separators split, as
            // the shader folder is built with backslashes and the script's folder comes in the
            // platform's form; the result uses the batch script's backslashes.
            char[] separators = { '\\', '/' };
            string[] firstPathParts = mainDirPath.Trim(separators).Split(separators);
            string[] secondPathParts = absoluteFilePath.Trim(separators).Split(separators);

            int sameCounter = 0;
            for (int i = 0; i < Math.Min(firstPathParts.Length, secondPathParts.Length); i++)
            {
                if (!firstPathParts[i].ToLower().Equals(secondPathParts[i].ToLower()))
                {
                    break;
                }
                sameCounter++;
            }

            if (sameCounter == 0)
            {
                return absoluteFilePath;
            }

            string newPath = String.Empty;
            for (int i = sameCounter; i < firstPathParts.Length; i++)
            {
                if (i > sameCounter)
                {
                    newPath += '\\';
                }

                newPath += "..";
            }

            if (newPath.Length == 0)
            {
                newPath = ".";
            }

            for (int i = sameCounter; i < secondPathParts.Length; i++)
            {
                newPath += '\\';
                newPath += secondPathParts[i];
            }

            return newPath;
        }

        /// <summary>
        /// contentRoot must end in a separator, because data paths are appended to it directly. Any
        /// exception, such as a missing or malformed Effects.Preload.xml, makes it return false
        /// with the message in error; on success it returns true with an empty error.
        /// </summary>
        public static bool BuildFXC(string contentRoot, string outputBatPath, out string error)
        {
            FileInfo fi = new FileInfo(outputBatPath);
            string currentFolder = fi.DirectoryName;

            string shaderFolder = contentRoot + "data\\shaders\\";
            try
            {
                XmlDocument doc = new XmlDocument();
                // Clearing the resolver stops the load from fetching external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(contentRoot + "data\\Effects.Preload.xml");

                // The inner text of each effect node is a shader name without the .fx extension.
                XmlNodeList nodes = doc.SelectNodes("root/effect");

                StreamWriter sw = new StreamWriter(outputBatPath, false);

                // The script uses paths relative to its own folder, so it must be run with that
                // folder as the working directory.
                sw.WriteLine("del "+EvaluateRelativePath(currentFolder, shaderFolder) + "\\*.fxc /s /f");

                string outputFxcFile;
                // fxc options: target the fx_2_0 effect profile at the highest optimization level.
                string parameter = "/T fx_2_0 /O3";
                string[] prerequireFile =
                {
                    "_Billboard.fx",
                    "_BillboardTail.fx",
                    "_DepthFogAtten.fx",
                    "_PointSprite.fx",
                    "_ShadowMap.fx",
                    "_Translucent.fx",
                    "_ZFill.fx",
                };

                // The shared shaders are compiled before the listed effects. Each output name is
                // the source path plus 'c', so a.fx compiles to a.fxc, and the .fx source is then
                // copied into the preload folder.
                for (int i = 0; i < prerequireFile.Length; ++i)
                {
                    outputFxcFile = EvaluateRelativePath(currentFolder, shaderFolder + prerequireFile[i]);
                    
                    sw.WriteLine("call fxc " + parameter + " /Fo " + outputFxcFile + "c " + outputFxcFile);
                    sw.WriteLine("copy {0} {1} /Y", outputFxcFile, EvaluateRelativePath(currentFolder, shaderFolder + "preload"));
                }

                for (int i = 0; i < nodes.Count; ++i )
                {
                    outputFxcFile = EvaluateRelativePath(currentFolder, shaderFolder + nodes[i].InnerXml + ".fx");
                    
                    sw.WriteLine("call fxc " + parameter + " /Fo" + outputFxcFile + "c " + outputFxcFile);
                    sw.WriteLine("copy {0} {1} /Y", outputFxcFile, EvaluateRelativePath(currentFolder, shaderFolder + "preload"));
                    
                }

                // The .hlsl files in the shader folder are also copied into preload, after all
                // compiles.
                sw.WriteLine("copy {0}\\*.hlsl {1} /Y", EvaluateRelativePath(currentFolder, shaderFolder), EvaluateRelativePath(currentFolder, shaderFolder + "preload"));

                sw.Close();

                error = "";
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
        }

        /// <summary>
        /// scan effect file
        /// </summary>
        public static void ScanEffectFile(string effectFile, List<string> skinRenderableList, List<string> staticRenderableList, List<string> textureList)
        {
            // Adds the meshes and textures that one effect file uses to the caller's lists,
            // skipping any entry already present (compared case-sensitively). A file that does not
            // exist adds nothing.
            if (!File.Exists(effectFile))
            {
                return;
            }
            
            // renderable list for merge

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(effectFile);

                XmlNodeList appearanceNodes = doc.SelectNodes("root/appearance");
                
                XmlNodeList particleSystemNodes = doc.SelectNodes("root/particlesystem");

                XmlNodeList lightNodes = doc.SelectNodes("root/light");
                
                for (int i = 0; i < appearanceNodes.Count; ++i)
                {
                    // skin_mesh and static_mesh need merged;

                    string creator = GetStringAttribute(appearanceNodes[i], "creator");
                    
                    // Any appearance other than Billboard names a mesh in param1, but only the
                    // SkinMesh and StaticMesh creators record it; Billboards add their texture
                    // attribute instead. A missing attribute reads as an empty string and is
                    // recorded like any other name.
                    if (creator != "Billboard")
                    {
                        string meshFile = GetStringAttribute(appearanceNodes[i], "param1");

                        if (creator == "SkinMesh")
                        {
                            if (!skinRenderableList.Contains(meshFile))
                            {
                                skinRenderableList.Add(meshFile);
                            }
                        }
                        else if (creator == "StaticMesh")
                        {
                            if (!staticRenderableList.Contains(meshFile))
                            {
                                staticRenderableList.Add(meshFile);
                            }
                        }
                    
                    }
                    else
                    {
                        string textureName = GetStringAttribute(appearanceNodes[i], "texture");
                        if (!textureList.Contains(textureName))
                        {
                            textureList.Add(textureName);
                        }
                    }

                    

                }

                // particle systems

                for (int i = 0; i < particleSystemNodes.Count; ++i)
                {
                    string textureName = GetStringAttribute(particleSystemNodes[i], "texture");
                    
                    if (!textureList.Contains(textureName))
                    {
                        textureList.Add(textureName);
                    }
                }

                // light nodes

                for (int i = 0; i < lightNodes.Count; ++i)
                {
                    // Only lights of type 2 or 3 with a non-empty texture are recorded; a missing
                    // type reads as 0, so the light is skipped.
                    int type = GetIntAttribute(lightNodes[i], "type", 0);

                    if (type != 2 && type != 3)
                    {
                        continue;
                    }

                    string textureName = GetStringAttribute(lightNodes[i], "texture");
                    if (textureName == "")
                    {
                        continue;
                    }

                    if (!textureList.Contains(textureName))
                    {
                        textureList.Add(textureName);
                    }
                }

            }
            catch (Exception e)
            {
                // A load or parse error, such as a non-numeric light type, is only logged; entries
                // added before the error stay in the lists.
                System.Diagnostics.Debug.WriteLine(e.Message);
            }
        }

        /// <param name="artRoot"> art root path</param>
        public static void ProcessPreloadingSetDumpFile(string loadingSetFile, string artRoot)
        {
            // For each arena, merges the meshes and textures its effects use into the arena's own
            // attribute lists, then saves the file in place. Unlike ScanEffectFile, this method
            // does not catch load errors.
            if (!File.Exists(loadingSetFile))
            {
                return;
            }

            // load pre process

            string dataFolder = artRoot + Path.DirectorySeparatorChar + "sfx" + Path.DirectorySeparatorChar;
            
            // Effect names resolve to artRoot\sfx\<name>.sfx.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(loadingSetFile);

            XmlNodeList nodes = doc.SelectNodes("root/Arena");
            
            for (int i = 0; i < nodes.Count; ++i)
            {
                XmlNode node = nodes[i];
                List<string> textureList = new List<string>();
                List<string> skinMeshList = new List<string>();
                List<string> staticMeshList = new List<string>();

                // Every Arena node must have all four attributes: static_meshes, skin_meshes,
                // textures and effects; a missing one throws. Empty entries from ';;' or a
                // trailing ';' are dropped, but duplicates already in the attribute are kept,
                // because only scanned names are checked.
                string[] staticMeshArray = node.Attributes["static_meshes"].Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < staticMeshArray.Length; ++j)
                {
                    staticMeshList.Add(staticMeshArray[j]);
                }

                string[] skinMeshArray = node.Attributes["skin_meshes"].Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < skinMeshArray.Length; ++j)
                {
                    skinMeshList.Add(skinMeshArray[j]);
                }

                string[] textureArray = node.Attributes["textures"].Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < textureArray.Length; ++j)
                {
                    textureList.Add(textureArray[j]);
                }

                string[] effectArray = node.Attributes["effects"].Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < effectArray.Length; ++j)
                {
                    ScanEffectFile(dataFolder + effectArray[j] + ".sfx", skinMeshList, staticMeshList, textureList);
                }

                // Rejoins the list with ';' and no trailing separator: static_meshes 'a;b;' plus a
                // scanned 'c' becomes 'a;b;c'.
                string temp = "";
                for (int j = 0; j < staticMeshList.Count; ++j)
                {
                    temp += staticMeshList[j];
                    if (j < staticMeshList.Count - 1)
                    {
                        temp += ";";
                    }
                }

                node.Attributes["static_meshes"].Value = temp;

                temp = "";
                for (int j = 0; j < skinMeshList.Count; ++j)
                {
                    temp += skinMeshList[j];
                    if (j < skinMeshList.Count - 1)
                    {
                        temp += ";";
                    }
                }

                node.Attributes["skin_meshes"].Value = temp;
                temp = "";
                for (int j = 0; j < textureList.Count; ++j)
                {
                    temp += textureList[j];
                    if (j < textureList.Count - 1)
                    {
                        temp += ";";
                    }
                }

                node.Attributes["textures"].Value = temp;
            }

            // The file is saved only after every arena is updated, so an exception partway through
            // leaves it untouched.
            doc.Save(loadingSetFile);
        }

        /// <summary>
        /// Returns the attribute's value, or an empty string when the attribute is absent.
        /// </summary>
        static string GetStringAttribute(XmlNode node, string name)
        {
            if (node.Attributes[name] == null)
            {
                return "";
            }

            return node.Attributes[name].Value;
        }

        /// <summary>
        /// An absent attribute gives defaultValue; a value that is present but not an integer makes
        /// Convert.ToInt32 throw.
        /// </summary>
        static int GetIntAttribute(XmlNode node, string name, int defaultValue)
        {
            if (node.Attributes[name] == null)
            {
                return defaultValue;
            }

            return Convert.ToInt32(node.Attributes[name].Value);
        }
    }
    
}
