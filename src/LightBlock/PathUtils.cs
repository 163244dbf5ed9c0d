/*
 * Builds every file and folder path the game uses under a writable root chosen at startup, plus
 * the streaming-assets model folder. The static constructor fixes all the roots once and creates
 * the three user folders, so the later helpers only join names together. Model names follow
 * model_{id} or model_{id}_{archive}, with an optional .bytes suffix. Previews, archives and
 * captures use prefixed names in the UserSaved folder.
 */
using System.IO;
using UnityEngine;

namespace LightBlock
{
    /// <summary>
    /// 工具类 文件路径
    /// </summary>
    public static class PathUtils
    {
        /// <summary>
        /// Only the static constructor reads this, so changing it after PathUtils is first used no
        /// longer moves StreamAssetsPath.
        /// </summary>
        public static string OutDir = "/Android/";
        public static readonly string StreamAssetsPath;
        public static readonly string FilePath;
        public static readonly string UserModelPath;
        public static readonly string UserModelBackPath;
        public static readonly string UserSavedPath;

        /// <summary>
        /// Runs once, before the first use of any PathUtils member, and the folders exist from then
        /// on; an I/O failure here surfaces as a TypeInitializationException.
        /// </summary>
        static PathUtils()
        {
            StreamAssetsPath = Application.streamingAssetsPath + OutDir + "res/modelfile";
            FilePath = AndroidPath();
            UserModelPath = FilePath + Path.AltDirectorySeparatorChar + "UserMap";
            UserModelBackPath = FilePath + Path.AltDirectorySeparatorChar + "UserModelBack";
            UserSavedPath = FilePath + Path.AltDirectorySeparatorChar + "UserSaved";
            if (!Directory.Exists(UserModelPath))
            {
                Directory.CreateDirectory(UserModelPath);
            }
            if (!Directory.Exists(UserModelBackPath))
            {
                Directory.CreateDirectory(UserModelBackPath);
            }
            if (!Directory.Exists(UserSavedPath))
            {
                Directory.CreateDirectory(UserSavedPath);
            }
        }

        public static string ToModelPath(bool sep = true)
        {
            return sep ? UserModelPath + Path.AltDirectorySeparatorChar : UserModelPath;
        }

        public static string ToModelID(int id, bool ex = false)
        {
            string modelId = string.Format("model_{0}", id);
            return ex ? modelId + ".bytes" : modelId;
        }

        /// <summary>
        /// ID或者存在ID+ArchiveID
        /// </summary>
        public static string ToModelName(int id, int archiveId, bool ex = true)
        {
            // Archive ids of zero or below leave the suffix out: (7, 3) gives model_7_3.bytes and
            // (7, 0) gives model_7.bytes.
            string modelId = archiveId > 0 ? string.Format("model_{0}_{1}", id, archiveId) : string.Format("model_{0}", id);
            return ex ? modelId + ".bytes" : modelId;
        }

        /// <summary>
        /// 地图Id和ArchiveId 合成名字
        /// </summary>
        public static string CombineModelName(int id, int archiveId, bool ex = true)
        {
            // Always keeps the archive id, so (7, 0) gives model_7_0.bytes, unlike ToModelName.
            string modelId = string.Format("model_{0}_{1}", id, archiveId);
            return ex ? modelId + ".bytes" : modelId;
        }

        public static string ToStreamAssetsPath(bool sep = true)
        {
            return sep ? StreamAssetsPath + Path.AltDirectorySeparatorChar : StreamAssetsPath;
        }

        public static string ToUserModelPath(bool sep = true)
        {
            return sep ? UserModelPath + Path.AltDirectorySeparatorChar : UserModelPath;
        }

        /// <summary>
        /// 返回菜单页面的夹具
        /// </summary>
        public static string ToUserModelBackPath(bool sep = true)
        {
            // Resolves to the UserSaved folder.
            return sep ? UserSavedPath + Path.AltDirectorySeparatorChar : UserSavedPath;

        }

        /// <summary>
        /// UnityAPI passes the map id as the name, so map 7 gives UserSaved/7.mp4.
        /// </summary>
        public static string ToShareVideoPath(string name = "share.mp4")
        {
            return UserSavedPath + Path.AltDirectorySeparatorChar + name;
        }

        public static string ToUserPreviewFile(this int mapId, int archiveId)
        {
            // Map 7, archive 3 gives UserSaved/preview_7_3.txt under the chosen root.
            return UserSavedPath + Path.AltDirectorySeparatorChar + "preview_" + mapId + '_' + archiveId + ".txt";
        }

        public static string ToUserArchiveFile(this int mapId, int archiveId)
        {
            return UserSavedPath + Path.AltDirectorySeparatorChar + "archive_" + mapId + '_' + archiveId + ".txt";
        }

        public static string ToUserCaptureFile(this int mapId, int archiveId)
        {
            return UserSavedPath + Path.AltDirectorySeparatorChar + "capture_" + mapId + '_' + archiveId + ".png";
        }

        // Android存储路径识别
        public static string AndroidPath()
        {
            try
            {
                // The file's content replaces the root only when it is longer than 8 characters; a
                // missing or unreadable file, or shorter content, falls back to
                // persistentDataPath.
                string str = File.ReadAllText(Application.persistentDataPath + Path.AltDirectorySeparatorChar + "_EW_UNITY_URI_");
                if (str.Length > 8)
                    return str;
            }
            catch { }
            return Application.persistentDataPath;
        }
    }
}
