/*
 * Reads one LAYR chunk: after the base chunk read come the layer id, the attribute DICT and the
 * reserved id, in that order.
 */
namespace VoxImport {
    /// <summary>
    /// LAYR chunk: one layer. Layer id, attributes (_name, _hidden), reserved id (-1).
    /// </summary>
    public class LAYRChunk : VoxChunk
    {
        public int LayerId;
        public DICT LayerAttributes;
        public int ReservedId;

        public LAYRChunk() {
            this.ChunkName = "LAYR";
        }

        public override void Read(VoxStream vs)
        {
            // The fields are read in stream order, so reordering these reads would misread the
            // rest of the chunk.
            base.Read(vs);
            this.LayerId = vs.ReadInt();
            this.LayerAttributes = new DICT(vs);
            this.ReservedId = vs.ReadInt();
        }

        public override string ToString()
        {
            // ReservedId is not printed, for example 'LAYR':Layer Id:0,Attributes:[_hidden:0].
            return string.Format("'{0}':Layer Id:{1},Attributes:{2}", this.ChunkName, this.LayerId, this.LayerAttributes);
        }
    }
}
