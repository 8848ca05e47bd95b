using System;
using System.IO;
using UnityEngine;

namespace LanneTra.Utils
{
    /// <summary>
    /// Reads and writes files in one folder. The folder path may start with a PathModes name, which
    /// stands for that base folder, e.g. "PersistentData/cache".
    /// </summary>
    public class FileUtil
    {
        private string folder;

        private FileUtil(string folder)
        {
            this.folder = folder;
        }

        public static FileUtil Initialize(string path)
        {
            string persistentData = PathModes.PersistentData.ToString();
            if (path.StartsWith(persistentData + "/"))
                path = Application.persistentDataPath + path.Substring(persistentData.Length);
            return new FileUtil(path);
        }

        public bool FileExists(string name)
        {
            return File.Exists(Path.Combine(folder, name));
        }

        public bool ReadFile(string name, out byte[] data, out string error)
        {
            try
            {
                data = File.ReadAllBytes(Path.Combine(folder, name));
                error = null;
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                data = null;
                error = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Creates the folder when needed and replaces a file of the same name.
        /// </summary>
        public bool SaveFile(byte[] data, string name, out string error)
        {
            try
            {
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, name), data);
                error = null;
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                error = e.Message;
                return false;
            }
        }

        public enum PathModes
        {
            PersistentData
        }
    }
}
