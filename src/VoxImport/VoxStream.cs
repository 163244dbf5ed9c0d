/*
 * Holds a whole file in memory and reads it through a forward cursor. Every read advances
 * readindex; GetBytes rejects reads past the end with IOException, while SkipBytes stops at the
 * end instead. Integers and floats are decoded with BitConverter, so byte order follows the
 * machine. Seek searches ahead without moving the cursor, and SetStreamPos moves it.
 */
namespace VoxImport {
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class VoxStream {

        FileStream fs;
        byte[] buff;
        int readindex = 0;

        public VoxStream(string path){

            // The file is read into buff in one call and the handle released, so later reads touch
            // only memory.
            this.fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            
            this.buff = new byte[this.fs.Length];
            fs.Read(this.buff, 0, this.buff.Length);
            fs.Dispose();
            fs.Close();

            this.readindex = 0;
        }
        
        /// <summary>
        /// Returns a new array of count + offset bytes with the data after offset leading zeros,
        /// advancing only by count; count 4 with offset 2 gives 6 bytes, filled at 2 to 5.
        /// </summary>
        byte[] GetBytes(int count, int offset = 0)
        {
            // Rejects negative values and a count + offset sum that would overflow int.
            if (count < 0 || offset < 0 || offset > int.MaxValue - count)
            {
                throw new IOException("文件流读取异常！");
            }
            // The whole count must fit in the remaining bytes; otherwise nothing is read and the
            // cursor stays put.
            if (count <= this.buff.Length - this.readindex)
            {
                byte[] meta = new byte[count + offset];
                Buffer.BlockCopy(this.buff, this.readindex, meta, offset, count);
                this.readindex = this.readindex + count;
                return meta;
            }
            else
            {
                throw new IOException("文件流读取异常！");
            }
        }

        public bool CanRead
        {
            get
            {
                return (this.readindex < this.buff.Length);
            }
        }

        public byte ReadByte()
        {
            if (CanRead)
            {
                return this.buff[readindex++];
            }
            else
            {
                throw new IOException("文件流读取异常！");
            }
            
        }

        public int ReadInt()
        {
            return BitConverter.ToInt32(GetBytes(4), 0);
        }

        public string ReadChunkName(int length = 4)
        {
            return Encoding.UTF8.GetString(GetBytes(length));
        }

        /// <summary>
        /// 读取ASCII编码字符串
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public string ReadStr(int length)
        {
            return Encoding.UTF8.GetString(GetBytes(length));
        }

        public string ReadSTRING()
        {
            // Length-prefixed text: a four-byte length, then that many bytes; a negative length
            // throws IOException.
            return ReadStr(ReadInt());
        }

        public float ReadFloat()
        {
            return BitConverter.ToSingle(GetBytes(4), 0);
        }

        /// <summary>
        /// 获取指定长度数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public byte[] GetByteBlock(int count, int offset = 0)
        {
            return GetBytes(count, offset);
        }

        /// <summary>
        /// No bounds check here; later reads do the checks.
        /// </summary>
        public void SetStreamPos(int index) {
            this.readindex = index;
        }

        /// <summary>
        /// 搜索数组，范围下表
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        public int Seek(byte[] arr){
            // Returns the absolute index of the first match at or after the cursor, or -1. With
            // "ABXYZ", the cursor at 0 and "XY", it returns 2; an empty pattern returns the cursor
            // itself.
            var _index = this.readindex;            
            bool state = true;
            for (; _index <= this.buff.Length - arr.Length; _index++)
            {
                state = true;
                for (int i = 0; i < arr.Length; i++)
                {
                    if (this.buff[_index + i] != arr[i])
                    {
                        state = false;
                        break;
                    }
                }
                if (state)
                {
                    return _index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Negative counts throw, but overrunning the end just parks the cursor at the end: 10
        /// bytes left and a skip of 20 leave readindex at buff.Length, so CanRead becomes false.
        /// </summary>
        public void SkipBytes(int count = 1) {
            if (count < 0)
            {
                throw new IOException("文件流读取异常！");
            }
            if (count > this.buff.Length - this.readindex)
            {
                this.readindex = this.buff.Length;
                return;
            }
            this.readindex = this.readindex + count;
        }
  }
} 
