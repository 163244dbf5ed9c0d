namespace VoxImport {
    /// <summary>
    /// PACK chunk: the number of models (SIZE/XYZI pairs) that follow. Optional; a file without
    /// it holds one model.
    /// </summary>
    public class PACKChunk : VoxChunk
    {
        public int ModelCount;

        public PACKChunk() {
            this.ChunkName = "PACK";
        }

        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            this.ModelCount = vs.ReadInt();
        }

        public override string ToString()
        {
            return string.Format("'{0}':Model Count:{1}", this.ChunkName, this.ModelCount);
        }
    }
}
