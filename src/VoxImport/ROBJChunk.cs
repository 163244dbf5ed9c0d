namespace VoxImport {
    using System;
    using SimpleJSON;

    /// <summary>
    /// rOBJ: MagicaVoxel version 0.99.1 or later.
    /// This Chunk contains global render settings
    /// </summary>
    public class ROBJChunk : VoxChunk
    {

        /// <summary>
        /// Null until Read runs; VoxRead only skips this chunk, so ToString then throws.
        /// </summary>
        public DICT OBJAtt;

        public ROBJChunk() {
            
        }

        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            this.OBJAtt = new DICT(vs);
        }




        public override string ToString()
        {
            // Includes OBJAtt, so it needs a read chunk.
            return base.ToString()
                + ","
                + String.Format("OBJAtt:" + this.OBJAtt.ToString());
        }

        

    }
}
