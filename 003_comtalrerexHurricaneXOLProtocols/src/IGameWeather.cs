/*
 * Declares weather control: switch to a named setting over a transition time, set bloom strength
 * as a Vector4, and list the settings by index. GetSetting returns a string, the type
 * ChangeSettings takes as its name.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols {
    public interface IGameWeather{
        #region Functions
        bool ChangeSettings(string name, float transitionTime);

        void SetBloomStrength(Vector4 bloomStrength);
        #endregion

        int SettingCount { get; }
        string GetSetting(int i);
    }
}
