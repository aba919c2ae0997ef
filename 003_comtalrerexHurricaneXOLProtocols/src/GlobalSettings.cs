/*
 * Keeps the content root path, and the uidata folder beneath it, as static paths, and raises
 * OnSettingChange each time the root is set.
 */
using System.IO;
using Engine;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.Protocols
{
    public class GlobalSettings
    {
        private static string _basePath = "Content/";

        static private string _uiBasePath = "Content/uidata/";

        public static event Func0<bool> OnSettingChange;

        public static string BasePath
        {
            get { return _basePath; }
            set
            {
                // Only the directory part of value is kept. For example, "Data/x.xml" and "Data/"
                // both give "Data/" and "Data/uidata/".
                _basePath = Path.GetDirectoryName(value) + "/";
                _uiBasePath = Path.GetDirectoryName(value) + "/uidata/";
                RaiseSettingChange();
            }
        }

        private static void RaiseSettingChange()
        {
            if(null != OnSettingChange)
                OnSettingChange();
        }

        public static string UIBasePath
        {
            get { return _uiBasePath; }
        }
    }
}
