namespace VoxImport {
    /// <summary>
    /// MATL chunk: one material (MagicaVoxel 0.99 and later), a material id and its
    /// properties (_type, _weight, _rough, ...) as a DICT.
    /// </summary>
    public class MATLChunk : VoxChunk
    {
        public int MaterialId;

        /// <summary>
        /// Null until Read runs; VoxRead only skips this chunk.
        /// </summary>
        public DICT Properties;

        public MATLChunk() {
            this.ChunkName = "MATL";
        }

        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            this.MaterialId = vs.ReadInt();
            this.Properties = new DICT(vs);
        }

        public override string ToString()
        {
            return string.Format("'{0}':Material Id:{1},Properties:{2}", this.ChunkName, this.MaterialId, this.Properties);
        }
    }
}
