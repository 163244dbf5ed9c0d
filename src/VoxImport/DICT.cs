namespace VoxImport {
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// DICT: the .vox dictionary type, an int pair count followed by that many key and value
    /// STRINGs (each an int byte length plus the bytes).
    /// </summary>
    public class DICT
    {
        /// <summary>
        /// A repeated key keeps the later value.
        /// </summary>
        public Dictionary<string, string> Items = new Dictionary<string, string>();

        public DICT(VoxStream vs) {
            int count = vs.ReadInt();
            if (count < 0)
            {
                throw new System.IO.IOException("文件流读取异常！");
            }
            for (int i = 0; i < count; i++)
            {
                string key = vs.ReadSTRING();
                this.Items[key] = vs.ReadSTRING();
            }
        }

        /// <summary>
        /// Prints as [key:value,key2:value2]; an empty dictionary gives []. No braces: ROBJChunk
        /// passes this text to string.Format as the format itself.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder("[");
            foreach (var pair in this.Items)
            {
                if (sb.Length > 1)
                {
                    sb.Append(',');
                }
                sb.Append(pair.Key).Append(':').Append(pair.Value);
            }
            return sb.Append(']').ToString();
        }
    }
}
