/*
 * Stores byte arrays as files in a folder under persistent data. Each file is named by running the
 * caller's name through an MD5-mode EncryptionUtil. When a key is given, the contents also pass
 * through an XOR-mode EncryptionUtil. Instances come from Initialize, and data written by
 * CacheData is only found by ReadFromCache on an instance with the same folder and key. Failures
 * are reported through optional delegates together with a null or false return.
 */
namespace LanneTra.Utils
{
    /// <summary>
    /// Caches files with file names encrypted using a MD5 legacy algorithm.
    /// </summary>
    public class CachingUtil
    {
        #region DEFINES

        #endregion DEFINES

        #region CONSTANTS

        /// <summary>
        /// Folder name used when Initialize is given none.
        /// </summary>
        public const string DEFAULT_CACHE_FOLDER = "cache";

        #endregion CONSTANTS

        #region VARIABLES

        private FileUtil fileUtil;
        private EncryptionUtil nameEncryptionUtil;
        /// <summary>
        /// Stays null when no key was given, and then both reading and writing store the bytes as
        /// they are.
        /// </summary>
        private EncryptionUtil dataEncryptionUtil;

        #endregion VARIABLES

        #region CONSTRUCTORS / DESTRUCTORS

        private CachingUtil(string key, string cacheFolder)
        {
            // The enum value is formatted by its name, so with no folder given FileUtil receives
            // "PersistentData/cache".
            fileUtil = FileUtil.Initialize(string.Format("{0}/{1}", FileUtil.PathModes.PersistentData, cacheFolder ?? DEFAULT_CACHE_FOLDER));
            nameEncryptionUtil = EncryptionUtil.Initialize(EncryptionUtil.EncryptionModes.MD5);
            if (key != null)
            {
                dataEncryptionUtil = EncryptionUtil.Initialize(EncryptionUtil.EncryptionModes.XOR, key: key);
            }
        }

        #endregion CONSTRUCTORS / DESTRUCTORS

        #region PROPERTIES / INDEXERS

        #endregion PROPERTIES / INDEXERS

        #region METHODS

        /// <summary>
        /// The only way to create an instance, since the constructor is private; both arguments may
        /// be left null.
        /// </summary>
        public static CachingUtil Initialize(string encryptionKey = null, string cacheFolder = null)
        {
            return new CachingUtil(encryptionKey, cacheFolder);
        }

        /// <summary>
        /// Returns null both for a missing file and for a failed read, and only the delegate called
        /// tells the two cases apart.
        /// </summary>
        public byte[] ReadFromCache(string filename, FileNotFoundDelegate onNotFound = null, FileIoErrorDelegate onError = null)
        {
            string encryptedFilename;
            byte[] encryptedData;
            byte[] data;
            string error;

            nameEncryptionUtil.Encrypt(filename, out encryptedFilename);

            if (!fileUtil.FileExists(encryptedFilename))
            {
                if (onNotFound != null)
                {
                    onNotFound();
                }
                return null;
            }

            if (!fileUtil.ReadFile(encryptedFilename, out encryptedData, out error))
            {
                if (onError != null)
                {
                    onError(error);
                }
                return null;
            }

            // With no key this copy is the result; with a key, Decrypt's out parameter replaces
            // it.
            data = new byte[encryptedData.Length];
            System.Array.Copy(encryptedData, data, encryptedData.Length);

            if (dataEncryptionUtil != null)
            {
                dataEncryptionUtil.Decrypt(encryptedData, out data);
            }

            return data;
        }

        /// <summary>
        /// A null data array throws at data.Length before any name is written; the file is stored
        /// under the transformed name, not the one passed in.
        /// </summary>
        public bool CacheData(string filename, byte[] data, FileIoErrorDelegate onError = null)
        {
            string encryptedFilename;
            byte[] encryptedData;
            string error;

            nameEncryptionUtil.Encrypt(filename, out encryptedFilename);

            encryptedData = new byte[data.Length];
            System.Array.Copy(data, encryptedData, data.Length);

            if (dataEncryptionUtil != null)
            {
                dataEncryptionUtil.Encrypt(data, out encryptedData);
            }

            if (!fileUtil.SaveFile(encryptedData, encryptedFilename, out error))
            {
                if (onError != null)
                {
                    onError(error);
                }
                return false;
            }
            return true;
        }

        #endregion METHODS

        #region DELEGATES

        /// <summary>
        /// Called by ReadFromCache when no file exists for the transformed name.
        /// </summary>
        public delegate void FileNotFoundDelegate();

        /// <summary>
        /// Receives the error text that FileUtil reported for a failed read or save.
        /// </summary>
        public delegate void FileIoErrorDelegate(string error);

        #endregion DELEGATES

        #region SUPPORTING TYPES

        #endregion SUPPORTING TYPES
    }
}
