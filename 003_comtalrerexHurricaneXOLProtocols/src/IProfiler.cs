/*
 * Declares a profiler whose begin and end calls take the same category and sub-item int pair, plus
 * a Reset call.
 */
namespace com.talrerex.HurricaneXOL.Protocols {
    public interface IProfiler {
        #region Properties
        #endregion

        #region Functions
        void BeginProfileElement( int category, int subitemid );
        void EndProfileElement( int category, int subitemid )  ;
        void Reset();
        #endregion
    }
}
