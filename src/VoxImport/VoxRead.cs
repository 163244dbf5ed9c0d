/*
 * Parses a vox file from start to end. The constructor loads the file into a VoxStream and reads
 * the header: magic text, version bytes, main marker and the MAIN chunk's sizes. It then reads
 * chunks one at a time until no bytes remain. PACK, SIZE, XYZI and RGBA chunks are parsed and
 * kept. Other known names are skipped through their Skip, and unknown names through
 * VoxChunk.SkipChunk. VoxelXYZI and VoxelColor32 expose the collected voxel and palette data
 * afterwards.
 */
namespace VoxImport
{
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class VoxRead
{
        VoxStream vs;
            /// <summary>
            /// Text of the first four bytes of the file.
            /// </summary>
            public string VOX_;
            
            /// <summary>
            /// Four raw bytes as dotted decimals, built by ReadVersion.
            /// </summary>
            public string Version;
            public string MainStr;

            public PACKChunk Pack;

            /// <summary>
            /// One entry per SIZE chunk, in file order.
            /// </summary>
            public List<SIZEChunk> SizeList = new List<SIZEChunk>();
            /// <summary>
            /// One entry per XYZI chunk, in file order.
            /// </summary>
            public List<XYZIChunk> XYZIList = new List<XYZIChunk>();

            /// <summary>
            /// Stays null when no RGBA chunk was read, and VoxelColor32 then throws a
            /// NullReferenceException.
            /// </summary>
            public RGBAChunk RGBA;

            public VoxRead(string path){

                vs = new VoxStream(path);
                ReadVoxHead();
                // Each ReadChunk must consume one whole chunk; a truncated chunk makes a read
                // throw IOException out of this constructor.
                while(vs.CanRead ){
                      ReadChunk();
                }

            }

            /// <summary>
            /// Voxel数据集合
            /// </summary>
            /// <returns></returns>
            public byte[] VoxelXYZI()
            {
                // Two passes: sum all lengths, then copy each block after the last. Two chunks of
                // 3 and 5 voxels give 12 + 20 = 32 bytes, the second copied at offset 12; no XYZI
                // chunks give an empty array.
                var length = 0;
                
                for (int i = 0; i < XYZIList.Count; i++)
                {
                    length += XYZIList[i].XYZIData.Length;
                }
                var _xyzi = new byte[length];
                length = 0;
                for (int i = 0; i < XYZIList.Count; i++)
                {
                    Buffer.BlockCopy(XYZIList[i].XYZIData, 0, _xyzi, length, XYZIList[i].XYZIData.Length);
                    length += XYZIList[i].XYZIData.Length;
                }
                return _xyzi;
            }

            public byte[] VoxelColor32
            {
                get
                {
                    return RGBA.Palette;
                }
            }


            

            /// <summary>
            /// Must run first, since chunk reading assumes the cursor is just past the MAIN chunk's
            /// size fields.
            /// </summary>
            void ReadVoxHead(){
                this.VOX_ = vs.ReadChunkName();
                this.Version = ReadVersion();
                this.MainStr = vs.ReadChunkName();

                MAINChunk MainChunk = new MAINChunk();
                // Skips only MAIN's own content, leaving the cursor at its first child, so the
                // loop reads the children as top-level chunks.
                MainChunk.Skip(this.vs);
            }

            string ReadVersion() {
                string cver = string.Empty;
                for (int i = 0; i < 4; i++)
                {
                    // Each byte becomes its decimal text plus a dot, so bytes 200, 0, 0, 0 give
                    // "200.0.0.0." with a trailing dot.
                    cver += vs.ReadByte() + ".";
                }
                return cver;
            }

            void ReadChunk()
            {
                // Every chunk begins with a four-byte name; the chosen chunk class reads the rest.
                string ChunkName = vs.ReadChunkName();
                switch (ChunkName)
                {
                    case "PACK":
                        this.Pack = new PACKChunk();
                        Pack.Read(vs);
                        break;
                    case "SIZE":
                        var sizeModel = new SIZEChunk();
                        sizeModel.Read(vs);
                        SizeList.Add(sizeModel);
                        break;
                    case "XYZI":
                        var xyziModel = new XYZIChunk();
                        xyziModel.Read(vs);
                        XYZIList.Add(xyziModel);
                        break;
                    case "RGBA":
                        RGBA = new RGBAChunk();
                        RGBA.Read(vs); // 读取完毕，颜色正常了。
                        break;
                    // These chunk objects are used only to skip their bytes and are then dropped.
                    case "MATL":
                        var matlModel = new MATLChunk();
                        matlModel.Skip(vs);
                        break;
                    case "MATT":
                        var mattModel = new MATTChunk();
                        mattModel.Skip(vs);
                        break;
                    case "nTRN":
                        var nTRNModel = new NTRNChunk();
                        nTRNModel.Skip(vs);
                        break;
                    case "nGRP":
                        var nGRPModel = new NGRPChunk();
                        nGRPModel.Skip(vs);
                        break;
                    case "nSHP":
                        var nSHPModel = new NSHPChunk();
                        nSHPModel.Skip(vs);
                        break;

                    case "LAYR":
                        var LAYRModel = new LAYRChunk();
                        LAYRModel.Skip(vs);
                        break;
                    case "rOBJ":
                        var rOBJModel = new ROBJChunk();
                        rOBJModel.Skip(vs);
                        break;
                    default:
                        // Unknown names are skipped by size so the next read still lands on a
                        // chunk name.
                        VoxChunk.SkipChunk(this.vs);
                        break;
                }

                 
            }

            static Dictionary<string, int> bd;

            /// <summary>
            ///  开始搜索，并移动到搜索到点
            /// </summary>
            /// <param name="chunkName"></param>
            void FindChunk(string chunkName,Action call){
                // The search starts at the cursor without moving it; on success the cursor moves
                // to the first byte of the name, not past it.
                int index = vs.Seek(Encoding.UTF8.GetBytes(chunkName));
                // A match at index 0 is treated as a failure as well as -1.
                if (index > 0 )
                {
                    vs.SetStreamPos(index);
                    call?.Invoke();
                }
                else
                {
                    Debug.LogError("流检索错误!");
                }
            }
            


   }
}
