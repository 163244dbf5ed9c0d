namespace VoxImport {
    /// <summary>
    /// MATT chunk: the older material chunk. Id, type (0 diffuse, 1 metal, 2 glass,
    /// 3 emissive), weight, property bits, then one float for each of bits 0 to 6 that is set
    /// (plastic, roughness, specular, IOR, attenuation, power, glow); bit 7 (isTotalPower) has
    /// no value.
    /// </summary>
    public class MATTChunk : VoxChunk
    {
        public int MaterialId;
        public int MaterialType;
        public float Weight;
        public int PropertyBits;
        public float[] PropertyValues;

        public MATTChunk() {
            this.ChunkName = "MATT";
        }

        public override void Read(VoxStream vs)
        {
            base.Read(vs);
            this.MaterialId = vs.ReadInt();
            this.MaterialType = vs.ReadInt();
            this.Weight = vs.ReadFloat();
            this.PropertyBits = vs.ReadInt();
            int count = 0;
            for (int bit = 0; bit < 7; bit++)
            {
                if ((this.PropertyBits & (1 << bit)) != 0)
                {
                    count++;
                }
            }
            this.PropertyValues = new float[count];
            for (int i = 0; i < count; i++)
            {
                this.PropertyValues[i] = vs.ReadFloat();
            }
        }

        public override string ToString()
        {
            return string.Format("'{0}':Material Id:{1},Type:{2},Weight:{3},Property Bits:{4},Values:{5}",
                this.ChunkName, this.MaterialId, this.MaterialType, this.Weight, this.PropertyBits,
                this.PropertyValues == null ? 0 : this.PropertyValues.Length);
        }
    }
}
