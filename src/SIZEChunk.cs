/// <summary>
/// Size chunk.
/// The size chunk is only used to indicate the size of a model. 
/// It must be present before an XYZI chunk, and has no children.
/// </summary>
public class SIZEChunk : VoxImport.VoxChunk{
    /// <summary>
    /// Holds the three ints read in file order; filled only after Read, so ToString before Read
    /// throws.
    /// </summary>
    public int[] SizeData;
    public SIZEChunk() {
        this.ChunkName = "SIZE";
    }
    public override void Read(VoxImport.VoxStream vs)
    {
        base.Read(vs);
        // Exactly three little-endian ints follow the 8-byte header, so a SIZE chunk always
        // consumes 20 bytes after its name.
        this.SizeData = new int[3];
        for (int i = 0; i < SizeData.Length; i++)
        {
            this.SizeData[i] = vs.ReadInt();
        }
    }
    public override string ToString()
    {
        return string.Format("'{0}':模型尺寸为:{1},{2},{3}",this.ChunkName,this.SizeData[0],this.SizeData[1],this.SizeData[2]);
    }

}
