namespace VoxImport {
    /// <summary>
    /// Voxels are represented by a position index and a colour index, 
    /// which is stored as an index into the palette.
    /// XYZI chunk are derived from MagicaVoxel .vox files.
    /// N =number of voxels, 
    /// </summary>
    public class XYZIChunk:VoxChunk
    {
        public byte[] XYZIData;
        public XYZIChunk() {
            this.ChunkName = "XYZI";
        }
        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            int voxelCount = vs.ReadInt();
            // The upper bound keeps voxelCount << 2 from overflowing int.
            if (voxelCount < 0 || voxelCount > int.MaxValue / 4)
            {
                throw new System.IO.IOException("文件流读取异常！");
            }
            // Four bytes per voxel: x, y, z and colour index; 100 voxels take 400 bytes.
            this.XYZIData = vs.GetByteBlock(voxelCount << 2);
        }

        public override string ToString()
        {
            return string.Format("\'ChunkName:{0}\',XYZI Data Length:{1}",this.ChunkName,this.XYZIData.Length);
        }
    }
}
