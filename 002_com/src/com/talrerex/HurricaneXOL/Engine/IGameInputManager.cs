/*
 * Hands out an IGameInput for each user index and reports whether a pad is connected at an index.
 */
using com.talrerex.HurricaneXOL.Engine;

namespace com.talrerex.HurricaneXOL.Engine
{
    /// <summary>
    /// 供SubEngine以外获取输入
    /// </summary>
    public interface IGameInputManager
    {
        IGameInput GetUserInput(int i);

        bool PadConnected(int index);
    }
}
