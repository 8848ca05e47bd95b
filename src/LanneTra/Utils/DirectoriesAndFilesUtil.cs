/*
 * Creates folders and text files under Application.persistentDataPath and reads text files line by
 * line inside a coroutine. CreatePersistentFile first runs the version check. That check keeps
 * Config.Version in a file and raises a static flag when the stored value differs. While the flag
 * is up, existing files are overwritten with the given content instead of being kept.
 * ParseFileLineByLine hands each line to a callback and yields back to its caller in batches.
 */
using Jalnolin.Common;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
namespace LanneTra.Utils
{
    public class DirectoriesAndFilesUtil
    {
        /// <summary>
        /// Static, so one result of the version check covers every file created in the process.
        /// </summary>
        private static bool newFileVersion = false;

        public DirectoriesAndFilesUtil()
        {

        }

        /// <summary>
        /// Directory.CreateDirectory also builds any missing parent folders, and an existing folder
        /// is left untouched; the absolute path is returned either way.
        /// </summary>
        public static string CreatePersistentDirectory(string directoryName)
        {
            string directoryAbsolutePath = Application.persistentDataPath;
            directoryAbsolutePath = Path.Combine(directoryAbsolutePath, directoryName);
            if (!Directory.Exists(directoryAbsolutePath))
            {
                Directory.CreateDirectory(directoryAbsolutePath);
            }
            return directoryAbsolutePath;
        }

        public static string CreatePersistentFile(string directoryName, string fileName, string fileContent)
        {
            checkVersioning();
            string directoryPath = CreatePersistentDirectory(directoryName);
            string fileAbsolutePath = Path.Combine(directoryPath, fileName);

            // With the file present and no version change, fileContent is ignored and the file on
            // disk is kept.
            if (!File.Exists(fileAbsolutePath) || newFileVersion)
            {
                Debug.LogFormat("Writing new file {0}", fileName);
                File.WriteAllText(fileAbsolutePath, fileContent);
            }
            return fileAbsolutePath;
        }

        /// <summary>
        /// Despite its name, fileDirectory must be a file path, since it is opened directly by
        /// StreamReader.
        /// </summary>
        public static IEnumerator ParseFileLineByLine(string fileDirectory, System.Action<string> action)
        {
            StreamReader streamReader = new StreamReader(fileDirectory);
            int lineBuffer = 0;
            int lineCounter = 0;

            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                action(line);
                lineBuffer++;
                lineCounter++;
                // The test is strictly greater, so with a packet size of 100 the coroutine yields
                // after every 101 lines.
                if (lineBuffer > Config.LanguageDictionaryWordPacketSize)
                {
                    lineBuffer = 0;
                    yield return null;
                }
            }

            Debug.LogFormat("Parsed {0} lines.", lineCounter);

            streamReader.Close();
        }

        /// <summary>
        /// Compares the saved version with Config.Version, then writes the current version. Once a
        /// call has seen a change, later calls skip this and the flag stays set for the session, so
        /// every file created after an update is written again.
        /// </summary>
        private static void checkVersioning()
        {
            if (newFileVersion) { return; }
            string versionPath = Path.Combine(Application.persistentDataPath, Config.VersionFileName);
            // Without a version file the flag stays false, so existing files are kept, and the
            // current version is recorded below.
            if (File.Exists(versionPath))
            {
                // Only the first line is compared; an empty version file makes First() throw.
                string currentVersion = File.ReadAllLines(versionPath).First();

                if (!string.Equals(currentVersion, Config.Version))
                {
                    Debug.LogFormat("New Version {0}", Config.Version);
                    newFileVersion = true;
                }
                else
                {
                    newFileVersion = false;
                }
            }

            // Runs on every call until a change is seen, so the stored version always matches
            // Config.Version afterwards.
            File.WriteAllText(versionPath, Config.Version);
        }
    }

}
