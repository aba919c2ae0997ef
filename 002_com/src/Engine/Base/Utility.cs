/*
 * Shared helpers: process-wide unique ids, a string hash that is the same in every run, and XML
 * attribute readers.
 */
using System;
using System.Threading;
using System.Xml;

namespace Engine.Base
{
    public static class Utility
    {
        private static int _lastID;

        public static int GenerateNewID()
        {
            return Interlocked.Increment(ref _lastID);
        }

        /// <summary>
        /// FNV-1a over the UTF-16 code units, so equal text always gives the same id.
        /// </summary>
        public static int GetStringHash(string text)
        {
            uint hash = 2166136261;
            foreach (char c in text)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        /// <summary>
        /// A missing attribute gives an empty string.
        /// </summary>
        public static string GetStringAttribute(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? "" : attribute.Value;
        }

        /// <summary>
        /// A missing or empty attribute gives defaultValue.
        /// </summary>
        public static int GetIntAttribute(this XmlNode node, string name, int defaultValue)
        {
            string value = GetStringAttribute(node, name);
            return value == "" ? defaultValue : Convert.ToInt32(value);
        }
    }
}
