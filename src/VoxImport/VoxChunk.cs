/*
 * Base type for vox chunks: after a chunk's name is read, it takes the chunk's content size and
 * children size from a VoxStream, either leaving the stream at the content for subclasses to parse
 * or skipping the content.
 */
namespace VoxImport {
    /// <summary>
    /// Base chunk: reads or skips the chunk size and the children size.
    /// </summary>
    public class VoxChunk
    {

        public int ChunkSize = 0;
        public int ChildChunkSize = 0;
        public string ChunkName = string.Empty;
        public VoxChunk() {
        }

        public virtual void Read(VoxStream vs){
            this.ChunkSize = vs.ReadInt();
            this.ChildChunkSize = vs.ReadInt();
        }

        public virtual void Skip(VoxStream vs){
            this.ChunkSize = vs.ReadInt();
            this.ChildChunkSize = vs.ReadInt();

            // Only the content is skipped; child chunks follow directly and are read as ordinary
            // chunks by the caller's loop.
            vs.SkipBytes(this.ChunkSize);
        }

        /// <summary>
        /// Expects the name to be already consumed; reads the content size, then advances size + 4
        /// bytes, so content of 24 bytes moves the cursor 28 bytes past the size field, covering
        /// the children-size field and the content but not any children.
        /// </summary>
        public static void SkipChunk(VoxStream vs){
            var size = vs.ReadInt(); // CHunk Size 
            vs.SkipBytes(size);
            vs.SkipBytes(4);
        }
        
        public override string ToString()
        {
            return string.Format("\'{0}\',ChunkSize:{1},ChildChunkSize:{2}",this.ChunkName,this.ChunkSize,this.ChildChunkSize);
        }

    }
}
