/*
 * Reads typed values from XML node attributes, converts between vector text and XNA vectors, and
 * converts folder paths between relative and absolute form. Every attribute reader looks the name
 * up first. The plain readers fall back to a default when the attribute is missing, while the
 * vector and matrix readers throw unless they take a default. Vector text is a parenthesised,
 * comma-separated list that GetStringFromVector3/4 write and the Get...FromString and
 * Get...Attribute methods parse back, both through the current culture. GetRelativePath and
 * GetAbsolutePath undo each other, working on backslash-separated folders and "..\" steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GarroVex
{
    public class Helper
    {
        /// <summary>
        /// Append returns the attribute it adds, so its value can be set in the same expression; an
        /// existing attribute of the same name is replaced by the appended one.
        /// </summary>
        public static void AddAttribute(XmlDocument doc, XmlNode node, string attr, string v)
        {
            node.Attributes.Append(doc.CreateAttribute(attr)).Value = v;
        }

        /// <summary>
        /// A missing attribute and an empty one both give an empty string; use the out overload to
        /// tell them apart.
        /// </summary>
        public static string GetStringAttribute(XmlNode node, string name)
        {
            if (node.Attributes[name] == null)
                return "";
            else return node.Attributes[name].Value;
        }

        /// <summary>
        /// Returns false only when the attribute is missing, and then sets value to an empty
        /// string; an attribute that is present but empty returns true.
        /// </summary>
        public static bool GetStringAttribute(XmlNode node, string name, out string value)
        {
            if (node.Attributes[name] == null)
            {
                value = "";
                return false;
            }
            else
            {
                value = node.Attributes[name].Value;
                return true;
            }
        }

        public static bool GetBoolAttribute(XmlNode node, string name, bool defaultValue)
        {
            if (node.Attributes[name] == null)
                return defaultValue;
            else return (node.Attributes[name].Value == "true");
        }

        public static int GetIntAttribute(XmlNode node, string name, int defaultValue)
        {
            if (node.Attributes[name] == null)
                return defaultValue;

            string value = node.Attributes[name].Value;
            // An empty attribute counts as missing; any other text that is not an integer makes
            // Convert.ToInt32 throw FormatException, or OverflowException when the number is
            // outside the Int32 range.
            if (value == "")
                return defaultValue;

            return Convert.ToInt32(node.Attributes[name].Value);     
        }

        public static float GetFloatAttribute(XmlNode node, string name, float defaultValue)
        {
            if (node.Attributes[name] == null)
                return defaultValue;

            string value = node.Attributes[name].Value;
            if (value == "")
                return defaultValue;

            // The text is parsed with the current culture's number format, so "1.5" reads as 1.5
            // only where the decimal separator is a period.
            return Convert.ToSingle(node.Attributes[name].Value);
        }

        public static Vector4 GetVector4Attribute(XmlNode node, string name)
        {
            if (node.Attributes[name] == null)
                throw (new Exception("doesn't contain attribute[" + name + "]"));

            // Trim strips parentheses and spaces only from the two ends, so "(1, 2, 3, 4)" becomes
            // "1, 2, 3, 4"; Convert.ToSingle accepts the spaces left beside each number.
            string vectorString = node.Attributes[name].Value.Trim(new char[] { '(', ')', ' ' });
            string[] values = vectorString.Split(new char[] { ','});

            // A missing attribute or a wrong component count throws here; a component that is not
            // a number throws from Convert.ToSingle instead.
            if (values.Length != 4)
                throw (new Exception("failed to parse vector4 of attribute[" + name + "]"));

            Vector4 value = Zero4;
            value.X = Convert.ToSingle(values[0]);
            value.Y = Convert.ToSingle(values[1]);
            value.Z = Convert.ToSingle(values[2]);
            value.W = Convert.ToSingle(values[3]);
            return value;                       

        }

        /// <summary>
        /// Reads the same "(x,y,z,w)" text as GetVector4Attribute, but takes the string directly;
        /// GetStringFromVector4 produces this form.
        /// </summary>
        public static Vector4 GetVector4FromString(string value)
        {
            string[] values = value.Trim(new char[] { '(', ')', ' ' }).Split(new char[] { ',' });

            if (values.Length != 4)
                throw (new Exception("failed to parse vector4 from[" + value + "]"));

            Vector4 retVal = Zero4;
            retVal.X = Convert.ToSingle(values[0]);
            retVal.Y = Convert.ToSingle(values[1]);
            retVal.Z = Convert.ToSingle(values[2]);
            retVal.W = Convert.ToSingle(values[3]);
            return retVal;                              
        }

        public static Vector3 GetVector3FromString(string value)
        {
            string[] values = value.Trim(new char[] { '(', ')', ' ' }).Split(new char[] { ',' });

            if (values.Length != 3)
                throw (new Exception("failed to parse vector3 from[" + value + "]"));

            Vector3 retVal = Zero3;
            retVal.X = Convert.ToSingle(values[0]);
            retVal.Y = Convert.ToSingle(values[1]);
            retVal.Z = Convert.ToSingle(values[2]);
            return retVal;
        }

        /// <summary>
        /// For example, "(0.5,2)" gives X 0.5 and Y 2, while text with three components throws.
        /// </summary>
        public static Vector2 GetVector2FromString(string value)
        {
            string[] values = value.Trim(new char[] { '(', ')', ' ' }).Split(new char[] { ',' });

            if (values.Length != 2)
                throw (new Exception("failed to parse vector2 from[" + value + "]"));

            Vector2 retVal = Zero2;
            retVal.X = Convert.ToSingle(values[0]);
            retVal.Y = Convert.ToSingle(values[1]);
            return retVal;  
        }

        public static float GetFloatFromString(string value)
        {
            return Convert.ToSingle(value);
        }

        public static Matrix GetMatrixAttribute(XmlNode node, string name)
        {
            if (node.Attributes[name] == null)
                throw (new Exception("doesn't contain attribute[" + name + "]"));

            string vectorString = node.Attributes[name].Value.Trim(new char[] { '(', ')', ' ' });
            string[] values = vectorString.Split(new char[] { ','});

            // Exactly sixteen values are required; they are read row by row, so the first four
            // fill M11 to M14 and the last four fill M41 to M44.
            if (values.Length != 16)
                throw (new Exception("failed to parse matrix of attribute[" + name + "]"));

            Matrix value = Matrix.Identity;
            value.M11 = Convert.ToSingle(values[0]);
            value.M12 = Convert.ToSingle(values[1]);
            value.M13 = Convert.ToSingle(values[2]);
            value.M14 = Convert.ToSingle(values[3]);
            value.M21 = Convert.ToSingle(values[4]);
            value.M22 = Convert.ToSingle(values[5]);
            value.M23 = Convert.ToSingle(values[6]);
            value.M24 = Convert.ToSingle(values[7]);
            value.M31 = Convert.ToSingle(values[8]);
            value.M32 = Convert.ToSingle(values[9]);
            value.M33 = Convert.ToSingle(values[10]);
            value.M34 = Convert.ToSingle(values[11]);
            value.M41 = Convert.ToSingle(values[12]);
            value.M42 = Convert.ToSingle(values[13]);
            value.M43 = Convert.ToSingle(values[14]);
            value.M44 = Convert.ToSingle(values[15]);
            return value;                     
        }

        /// <summary>
        /// Parses a list such as "(1,2,3,4),(5,6,7,8)" into one Vector4 for each parenthesised
        /// group.
        /// </summary>
        public static Vector4[] GetVector4ArrayAttribute(System.Xml.XmlNode node, string name)
        {
            if (node.Attributes[name] == null)
                throw (new Exception("doesn't contain attribute[" + name + "]"));

            string vectorString = node.Attributes[name].Value.Trim(new char[] {'(' , ')' , ' ' , '\n' , '\n'});
            // The outer trim leaves "1,2,3,4),(5,6,7,8", and splitting on ")," gives "1,2,3,4" and
            // "(5,6,7,8", whose leftover "(" the inner trim removes. Groups must be separated by
            // ")," with no space between the two characters.
            string[] valueStrings = vectorString.Split(new String[]{"),"} , StringSplitOptions.RemoveEmptyEntries);

            Vector4[] vs = new Vector4[valueStrings.Length];

            for (int i = 0; i < vs.Length; ++ i)
            {
                string[] values = valueStrings[i].Trim(new char[]{'(' , ')' , ',' , ' ' , '\n' , '\n'}).Split(new char[]{','});
            
                // A group without exactly four numbers becomes the zero vector instead of
                // throwing, so the array length always equals the number of groups.
                if(values.Length != 4)
                    vs[i] = Zero4;
                else
                {
                    vs[i].X = Convert.ToSingle(values[0]);
                    vs[i].Y = Convert.ToSingle(values[1]);
                    vs[i].Z = Convert.ToSingle(values[2]);
                    vs[i].W = Convert.ToSingle(values[3]);
                }
            }

            return vs;
        }

        /// <summary>
        /// Uses the same group splitting as GetVector4ArrayAttribute, with sixteen row-major values
        /// per group; a group of any other size becomes Matrix.Identity.
        /// </summary>
        public static Matrix[] GetMatrixArrayAttribute(System.Xml.XmlNode node, string name)
        {
            if (node.Attributes[name] == null)
                throw (new Exception("doesn't contain attribute[" + name + "]"));

            string vectorString = node.Attributes[name].Value.Trim(new char[] { '(', ')', ' ', '\n', '\n' });
            string[] valueStrings = vectorString.Split(new String[] { "),"}, StringSplitOptions.RemoveEmptyEntries);

            Matrix[] vs = new Matrix[valueStrings.Length];

            for (int i = 0; i < vs.Length; ++i)
            {
                string[] values = valueStrings[i].Trim(new char[] { '(', ')', ',', ' ', '\n', '\n' }).Split(new char[] { ',' });

                if (values.Length != 16)
                    vs[i] = Matrix.Identity;
                else
                {
                    vs[i].M11 = Convert.ToSingle(values[0]);
                    vs[i].M12 = Convert.ToSingle(values[1]);
                    vs[i].M13 = Convert.ToSingle(values[2]);
                    vs[i].M14 = Convert.ToSingle(values[3]);
                    vs[i].M21 = Convert.ToSingle(values[4]);
                    vs[i].M22 = Convert.ToSingle(values[5]);
                    vs[i].M23 = Convert.ToSingle(values[6]);
                    vs[i].M24 = Convert.ToSingle(values[7]);
                    vs[i].M31 = Convert.ToSingle(values[8]);
                    vs[i].M32 = Convert.ToSingle(values[9]);
                    vs[i].M33 = Convert.ToSingle(values[10]);
                    vs[i].M34 = Convert.ToSingle(values[11]);
                    vs[i].M41 = Convert.ToSingle(values[12]);
                    vs[i].M42 = Convert.ToSingle(values[13]);
                    vs[i].M43 = Convert.ToSingle(values[14]);
                    vs[i].M44 = Convert.ToSingle(values[15]);
                }
            }

            return vs;
        }

        /// <summary>
        /// Returns defaultValue when the attribute is missing or does not have four components, but
        /// a component that is not a number still throws.
        /// </summary>
        public static Vector4 GetVector4Attribute(XmlNode node, string name, Vector4 defaultValue)
        {
            if (node.Attributes[name] == null)
                return defaultValue;

            string vectorString = node.Attributes[name].Value.Trim(new char[] { '(', ')', ' ' });
            string[] values = vectorString.Split(new char[] { ',' });

            if (values.Length != 4)
                return defaultValue;

            Vector4 value = Zero4;
            value.X = Convert.ToSingle(values[0]);
            value.Y = Convert.ToSingle(values[1]);
            value.Z = Convert.ToSingle(values[2]);
            value.W = Convert.ToSingle(values[3]);
            return value;            
        }

        public static Vector3 GetVector3Attribute(XmlNode node, string name)
        {
            if (node.Attributes[name] == null)
                throw (new Exception("doesn't contain attribute[" + name + "]"));

            string vectorString = node.Attributes[name].Value.Trim(new char[] { '(', ')', ' ' });
            string[] values = vectorString.Split(new char[] { ',' });

            if (values.Length != 3)
                throw (new Exception("failed to parse vector3 of attribute[" + name + "]"));

            Vector3 value = Zero3;
            value.X = Convert.ToSingle(values[0]);
            value.Y = Convert.ToSingle(values[1]);
            value.Z = Convert.ToSingle(values[2]);
            return value;            
        }

        /// <summary>
        /// Returns defaultValue when the attribute is missing or does not have three components; a
        /// component that is not a number still throws.
        /// </summary>
        public static Vector3 GetVector3Attribute(XmlNode node, string name, Vector3 defaultValue)
        {
            if (node.Attributes[name] == null)
                return defaultValue;

            string vectorString = node.Attributes[name].Value.Trim(new char[] { '(', ')', ' ' });
            string[] values = vectorString.Split(new char[] { ',' });

            if (values.Length != 3)
                return defaultValue;

            Vector3 value = Zero3;
            value.X = Convert.ToSingle(values[0]);
            value.Y = Convert.ToSingle(values[1]);
            value.Z = Convert.ToSingle(values[2]);
            return value;
        }

        /// <summary>
        /// Writes the "(x,y,z)" form that the Vector3 parsers read back. Numbers are formatted with
        /// the current culture, so reading must use the same culture to get the same values back.
        /// </summary>
        public static string GetStringFromVector3(Vector3 value)
        {
            return string.Format("({0},{1},{2})", value.X, value.Y, value.Z);
        }

        public static string GetStringFromVector4(Vector4 value)
        {
            return string.Format("({0},{1},{2},{3})", value.X, value.Y, value.Z , value.W);
        }

        /// <summary>
        /// All-zero starting values for the parsers, which then overwrite every component.
        /// </summary>
        private static Vector2 Zero2 = new Vector2(0.0f, 0.0f);
        private static Vector3 Zero3 = new Vector3(0.0f, 0.0f, 0.0f);
        private static Vector3 Unit3 = new Vector3(1.0f, 1.0f, 1.0f);
        private static Vector4 Zero4 = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
        private static Vector4 Unit4 = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);

        /// <summary>
        /// Makes strPath2 relative to the folder strPath1 by removing the leading folders they
        /// share, compared without regard to case, and adding one "..\" for each folder of strPath1
        /// left over.
        /// </summary>
        public static string GetRelativePath(string strPath1, string strPath2)
        {
            if (!strPath1.EndsWith("\\")) strPath1 += "\\";

            int currentMatchIndex = -1;

            int nextMatchIndex = strPath1.IndexOf('\\');
            while (nextMatchIndex >= 0)
            {
                ++nextMatchIndex;
                // The compared length includes the backslash, so only whole folder names match:
                // "C:\ab\" never matches "C:\abc\".
                if (string.Compare(strPath1, 0, strPath2, 0, nextMatchIndex, true) != 0)
                    break;

                currentMatchIndex = nextMatchIndex;
                nextMatchIndex = strPath1.IndexOf('\\', nextMatchIndex);
            }

            // With no shared folder at all, for example paths on different drives, strPath2 is
            // returned unchanged.
            if (currentMatchIndex >= 0)
            {
                // With strPath1 "C:\a\b" and strPath2 "C:\a\c\x.dds", the match stops after
                // "C:\a\" (length 5), which leaves "c\x.dds"; one backslash remains in strPath1
                // after that point, so the result is "..\c\x.dds".
                strPath2 = strPath2.Substring(currentMatchIndex);

                nextMatchIndex = strPath1.IndexOf("\\", currentMatchIndex);
                while (nextMatchIndex >= 0)
                {
                    strPath2 = "..\\" + strPath2;
                    nextMatchIndex = strPath1.IndexOf("\\", nextMatchIndex + 1);
                }
            }

            return strPath2;
        }

        /// <summary>
        /// Undoes GetRelativePath: each "..\" found anywhere in relativePath removes one trailing
        /// folder from openFilePath, and only the text after the last "..\" is appended. An empty
        /// openFilePath gives an empty result; a path with a drive or starting with "\", which
        /// GetRelativePath leaves unchanged, is returned as it is.
        /// </summary>
        public static string GetAbsolutePath(string relativePath, string openFilePath)
        {
            if (openFilePath == "")
                return "";

            if (relativePath.Contains(":") || relativePath.StartsWith("\\"))
                return relativePath;

            if (!openFilePath.EndsWith("\\")) openFilePath += "\\";


            int startd = 0;
            int index = relativePath.IndexOf("..\\");
            while (index >= 0)
            {
                index = relativePath.IndexOf("..\\", index);
                if (index < 0)
                    break;

                index += 3;
                startd = index;

                // Searching backward from Length-3 skips the trailing backslash, so s is the
                // backslash before the last folder. For "C:\a\b\", s is 4 and the path becomes
                // "C:\a\"; with "..\c\x.dds" the result is "C:\a\c\x.dds".
                int s = openFilePath.LastIndexOf("\\", openFilePath.Length - 3);
                openFilePath = openFilePath.Remove(s + 1);
            }

            // If relativePath has no "..\", startd stays 0 and relativePath is appended whole.
            string result = openFilePath + relativePath.Substring(startd);
            return result;
        }
    }
}
