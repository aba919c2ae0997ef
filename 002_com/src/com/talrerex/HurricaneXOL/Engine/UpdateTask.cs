/*
 * Holds one optional per-frame callback and passes it the delta time and view state, doing nothing
 * while it is unset.
 */
namespace com.talrerex.HurricaneXOL.Engine
{
    public class UpdateTask
    {
        public delegate void Execute(float deltaTime, ViewState viewState);

        public Execute excute;

        public void DoExecute(float deltaTime, ViewState viewState)
        {
            if (excute != null)
            {
                excute(deltaTime, viewState);
            }
        }
    }
}
