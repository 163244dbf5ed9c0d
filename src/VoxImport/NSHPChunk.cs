namespace VoxImport {
    using System.Collections.Generic;

    /// <summary>
    /// nSHP chunk: a shape node of the scene graph. Node id, attributes, then a model count and
    /// for each model its id and its attributes.
    /// </summary>
    public class NSHPChunk : VoxChunk
    {
        public int NodeId;
        public DICT NodeAttributes;
        public List<int> ModelIds = new List<int>();
        public List<DICT> ModelAttributes = new List<DICT>();

        public NSHPChunk() {
            this.ChunkName = "nSHP";
        }

        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            this.NodeId = vs.ReadInt();
            this.NodeAttributes = new DICT(vs);
            int modelCount = vs.ReadInt();
            if (modelCount < 0)
            {
                throw new System.IO.IOException("文件流读取异常！");
            }
            for (int i = 0; i < modelCount; i++)
            {
                this.ModelIds.Add(vs.ReadInt());
                this.ModelAttributes.Add(new DICT(vs));
            }
        }

        public override string ToString()
        {
            return string.Format("'{0}':Node Id:{1},Attributes:{2},Models:{3}",
                this.ChunkName, this.NodeId, this.NodeAttributes, string.Join(",", this.ModelIds));
        }
    }
}
