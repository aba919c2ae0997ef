/*
 * Ties a data node and an arc to another ResultNode through TraceNode, so nodes can chain. Release
 * clears all three references.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public class ResultNode
    {
        public INode DataNode
        {
            get;
            set;
        }
        public ResultNode TraceNode
        {
            get;
            set;
        }
        public IArc Arc
        {
            get;
            set;
        }
        public void Release()
        {
            DataNode = null;
            TraceNode = null;
            Arc = null;
        }
    }
}
