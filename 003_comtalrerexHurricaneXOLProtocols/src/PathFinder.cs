namespace com.talrerex.HurricaneXOL.Protocols
{
    public enum EHeuristic
    {
        EuclidianHeuristic = 0,
        MaxAlongAxisHeuristic = 1,
        ManhattanHeuristic = 2
    }

	/// <summary>
	/// Structure to hold Vertical Data for each tile
	/// </summary>
	public struct FrameData
	{
		/// <summary>
		/// the highest height of the boundaries of a column
		/// </summary>
		public float maxHeight;
		/// <summary>
		/// minimun height of a column
		/// </summary>
		public float minHeight;
		/// <summary>
		/// maximum height for which a body can walk on this column
		/// </summary>
		public float maxBodyHeight;  
		/// <summary>
		/// minimum height a body can walk on this column
		/// </summary>
		public float minBodyHeight;
	}
}
