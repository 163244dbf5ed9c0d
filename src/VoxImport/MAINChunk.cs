namespace VoxImport {
    /// <summary>
    /// MAIN chunk: the root of a .vox file. It has no content of its own; every other chunk is
    /// one of its children, counted by ChildChunkSize.
    /// </summary>
    public class MAINChunk : VoxChunk
    {
        public MAINChunk() {
            this.ChunkName = "MAIN";
        }

        // The base Skip reads both sizes and skips the (empty) content, so the reader is left at
        // the first child chunk.

        public override string ToString()
        {
            return string.Format("'{0}':Children Length:{1}", this.ChunkName, this.ChildChunkSize);
        }
    }
}
