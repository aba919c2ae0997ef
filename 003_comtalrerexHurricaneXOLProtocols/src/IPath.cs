/*
 * Declares path finding over a graph of nodes joined by weighted arcs. Nodes carry coordinates, a
 * Guid ID and a settable Passable flag. The finder adds and removes nodes and arcs and searches
 * between two nodes with a step limit, taking the nodes either as INode objects or by their Guid
 * IDs. A search returns an IPath that exposes head, tail and current ResultNode entries, its
 * length and its cost.
 */
using System;

namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface INode
    {
        float X { get; }
        float Y { get; }
        float Z { get; }

        Guid ID { get; }
        bool Passable { get; set; }
    }

    public interface IPath // 传回值
    {
		ResultNode HeadNode { get; }
		ResultNode TailNode { get; }
		ResultNode CurrentNode { get; }
		int Length { get; }
		bool Approach( bool restart );
        void Release();
        float Cost { get; }
    }

    public interface IPathFinder
    {
        // nodeEnd由于calcPruneValue所以需要cast下
        IPath FindPath( INode nodeStart, INode nodeEnd, int maxSteps );
        IPath FindPath(Guid nodeStart, Guid nodeEnd, int maxSteps);

        INode AddNode( float x, float y, float z, int planeID );
        INode AddNode(float x, float y, float z, int planeID, Guid phyId);

        void RemoveNode( INode node );

        IArc AddArc(INode start, INode end, float weight);
        IArc AddArc(Guid startid, Guid endid, float weight);

        void RemoveArc(IArc arc);

        void Clearup();
    }
}
