/*
 * Read takes the fields in file order (base chunk fields, node id, attribute DICT, then a
 * count-prefixed list of child ids), and ToString prints the ids comma-joined, e.g. children 3 and
 * 5 give "Children:3,5".
 */
namespace VoxImport {
    using System.Collections.Generic;

    /// <summary>
    /// nGRP chunk: a group node of the scene graph. Node id, attributes, then the ids of its
    /// child nodes.
    /// </summary>
    public class NGRPChunk : VoxChunk
    {
        public int NodeId;
        public DICT NodeAttributes;
        public List<int> ChildNodeIds = new List<int>();

        public NGRPChunk() {
            this.ChunkName = "nGRP";
        }

        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            this.NodeId = vs.ReadInt();
            this.NodeAttributes = new DICT(vs);
            int childCount = vs.ReadInt();
            // A negative count means a corrupt stream and stops the read; a count of zero leaves
            // ChildNodeIds empty.
            if (childCount < 0)
            {
                throw new System.IO.IOException("文件流读取异常！");
            }
            for (int i = 0; i < childCount; i++)
            {
                // Read only appends, so reading twice into one object doubles the list.
                this.ChildNodeIds.Add(vs.ReadInt());
            }
        }

        public override string ToString()
        {
            return string.Format("'{0}':Node Id:{1},Attributes:{2},Children:{3}",
                this.ChunkName, this.NodeId, this.NodeAttributes, string.Join(",", this.ChildNodeIds));
        }
    }
}
