namespace VoxImport {
    using System.Collections.Generic;

    /// <summary>
    /// nTRN chunk: a transform node of the scene graph. Node id, attributes (_name, _hidden),
    /// child node id, reserved id (-1), layer id, frame count and one DICT per frame
    /// (_r rotation, _t translation).
    /// </summary>
    public class NTRNChunk : VoxChunk
    {
        public int NodeId;
        public DICT NodeAttributes;
        public int ChildNodeId;
        public int ReservedId;
        public int LayerId;
        public List<DICT> Frames = new List<DICT>();

        public NTRNChunk() {
            this.ChunkName = "nTRN";
        }

        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            this.NodeId = vs.ReadInt();
            this.NodeAttributes = new DICT(vs);
            this.ChildNodeId = vs.ReadInt();
            this.ReservedId = vs.ReadInt();
            this.LayerId = vs.ReadInt();
            int frameCount = vs.ReadInt();
            if (frameCount < 0)
            {
                throw new System.IO.IOException("文件流读取异常！");
            }
            for (int i = 0; i < frameCount; i++)
            {
                this.Frames.Add(new DICT(vs));
            }
        }

        public override string ToString()
        {
            return string.Format("'{0}':Node Id:{1},Attributes:{2},Child:{3},Layer:{4},Frames:{5}",
                this.ChunkName, this.NodeId, this.NodeAttributes, this.ChildNodeId, this.LayerId, this.Frames.Count);
        }
    }
}
