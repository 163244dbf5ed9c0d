/*
 * Reads, writes and deletes the per-map, per-archive files in the user save folder, taking every
 * file name from PathUtils so that the writing and reading sides agree. Previews and captures are
 * stored as raw bytes and archives as Base64 text. Loading a missing archive returns null.
 */
using LightBlock;
using System;
using System.IO;

namespace LightBlock
{
    public static class DataUtils
    {
        public static void SavePreview(this byte[] data, int mapId, int archiveId)
        {
            string file = PathUtils.ToUserPreviewFile(mapId, archiveId);
            // Overwrites any earlier preview for the same map and archive; the file has a .txt
            // name but holds raw bytes, not text.
            File.WriteAllBytes(file, data);
        }

        public static void DeletePreview(int mapId, int archiveId)
        {
            string preview = PathUtils.ToUserPreviewFile(mapId, archiveId);
            if (File.Exists(preview))
                File.Delete(preview);
        }

        public static void DeleteMap(int mapId, int archieveId)
        {
            // This is the same path VoxelModel reads a saved model from: map 7, archive 3 gives
            // UserSaved/model_7_3.bytes, and archive 0 gives model_7.bytes.
            string map = PathUtils.ToUserModelBackPath(true) + PathUtils.ToModelName(mapId, archieveId, true);
            if (File.Exists(map))
                File.Delete(map);
        }

        public static void SaveArchive(this byte[] data, int mapId, int archiveId)
        {
            string file = PathUtils.ToUserArchiveFile(mapId, archiveId);
            string base64 = Convert.ToBase64String(data);
            File.WriteAllText(file, base64);
        }

        public static byte[] LoadArchive(this int mapId, int archiveId)
        {
            string file = PathUtils.ToUserArchiveFile(mapId, archiveId);
            if (!File.Exists(file))
                return null;
            // A file that is not valid Base64 makes FromBase64String throw a FormatException.
            string base64 = File.ReadAllText(file);
            return Convert.FromBase64String(base64);
        }

        public static void SaveCapture(this byte[] data, int mapId, int archiveId)
        {
            string file = PathUtils.ToUserCaptureFile(mapId, archiveId);
            File.WriteAllBytes(file, data);
        }

        public static byte[] LoadCapture(this int mapId, int archiveId)
        {
            throw new Exception("接口未实现。。。");
        }
    }
}
