/*
 * Keeps an in-memory list of registered IODD device descriptions and mirrors each one on disk in
 * its own folder under the system path, together with the icon, symbol and logo images it
 * references. The single instance loads every XML file found one folder below that root the first
 * time it is requested. Registration reads the file and looks for an entry with the same vendor
 * and device ID. It removes that entry, copies the file and its images into a folder named by the
 * key, and then adds the new entry. GetRegisterStates uses the same lookup plus a
 * release-date-then-version comparison to classify a file before it is registered.
 */
#region Usings

using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Model.Classes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TEConcept.IOLink.IODD.Types;

#endregion

namespace HGEngineeringTool.Model.Managers
{
    /// <summary>
    /// 登録済みIODDファイルを管理するシングルトンクラスです。
    /// IODDはシステムフォルダのIODD\&lt;Key&gt;に、画像ファイルと共に複製して保持します。
    /// </summary>
    public class IODDManager
    {
        #region Enums

        /// <summary>
        /// IODDファイルの登録状態
        /// </summary>
        public enum RegisterStates
        {
            /// <summary>同じ版が登録済み</summary>
            Registered,
            /// <summary>未登録</summary>
            NotRegisterd,
            /// <summary>古い版が登録済み</summary>
            OlderAvailable,
            /// <summary>新しい版が登録済み</summary>
            NewerAvailable,
        }

        #endregion

        #region Fields

        /// <summary>
        /// インスタンス
        /// </summary>
        private static IODDManager instance;

        /// <summary>
        /// 登録先フォルダ
        /// </summary>
        private readonly string ioddDirectory = Path.Combine(AppPath.Instance.SystemPath, "IODD");

        #endregion

        #region Constructors

        /// <summary>
        /// 登録先フォルダのIODDを読み込みます。
        /// </summary>
        private IODDManager()
        {
            // A missing root folder just leaves the list empty; the folder is created by the first
            // successful registration.
            if (!Directory.Exists(this.ioddDirectory))
            {
                return;
            }

            // Only XML files exactly one folder below the root are loaded, which matches the
            // layout RegistIODD creates; files directly in the root or deeper are ignored.
            foreach (var file in Directory.GetDirectories(this.ioddDirectory).SelectMany(x => Directory.GetFiles(x, "*.xml")))
            {
                // Files that fail to parse are logged by Read and skipped, so one unreadable entry
                // does not stop the others from loading.
                var iodd = Read(file);
                if (iodd != null)
                {
                    this.Iodds.Add(iodd);
                }
            }
        }

        #endregion

        #region Public Propertys

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        public static IODDManager Instance
        {
            get
            {
                // Created lazily on first access; because the constructor reads every registered
                // file from disk, the first caller bears that cost.
                if (instance == null)
                {
                    instance = new IODDManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// 登録済みのIODDを取得します。
        /// </summary>
        public List<IODDInfo> Iodds { get; } = new List<IODDInfo>();

        #endregion

        #region Public Methods

        /// <summary>
        /// IODDファイルの登録状態を取得します（同じベンダーID・デバイスIDの登録と比べる）。
        /// </summary>
        /// <param name="path">IODDファイル</param>
        /// <returns>登録状態</returns>
        public RegisterStates GetRegisterStates(string path)
        {
            // A file that cannot be read gets the same answer as an unknown vendor/device pair:
            // not registered.
            var iodd = Read(path);
            var registered = iodd == null ? null : this.Find(iodd.CurrentDescription);
            if (registered == null)
            {
                return RegisterStates.NotRegisterd;
            }

            // The registered copy is passed first, so a negative result means the registered
            // release is earlier than the file. Example: an earlier registered release date gives
            // compare < 0 and OlderAvailable; equal dates and equal version strings give
            // Registered.
            var compare = Compare(registered.CurrentDescription.DocumentInfo, iodd.CurrentDescription.DocumentInfo);
            return compare == 0 ? RegisterStates.Registered : (compare < 0 ? RegisterStates.OlderAvailable : RegisterStates.NewerAvailable);
        }

        /// <summary>
        /// IODDファイルを登録します。同じベンダーID・デバイスIDの登録は置き換えます。
        /// </summary>
        /// <param name="path">IODDファイル</param>
        /// <returns>成功時true</returns>
        public bool RegistIODD(string path)
        {
            var iodd = Read(path);
            if (iodd == null)
            {
                return false;
            }

            // Any entry with the same vendor and device ID is removed, folder included, before the
            // new copy is written, whether the new file is newer or older.
            var registered = this.Find(iodd.CurrentDescription);
            if (registered != null)
            {
                this.Delete(registered.Key);
            }

            try
            {
                // IODDと、それが参照する画像ファイルを複製する
                var directory = Path.Combine(this.ioddDirectory, iodd.Key);
                // CreateDirectory does nothing if the folder exists and Copy overwrites, so
                // registering into an existing key folder still succeeds.
                Directory.CreateDirectory(directory);
                File.Copy(path, Path.Combine(directory, iodd.FileName), true);
                var identity = iodd.CurrentDescription.DeviceIdentity;
                // Image names come from every device variant's icon and symbol plus the vendor
                // logo. Null or empty names are dropped, and Distinct stops a file shared by
                // several variants from being copied twice.
                var images = identity.DeviceVariantCollection.DeviceVariants.SelectMany(x => new[] { x.DeviceIcon, x.DeviceSymbol }).Concat(new[] { identity.VendorLogo });
                foreach (var image in images.Where(x => !string.IsNullOrEmpty(x)).Distinct())
                {
                    var source = Path.Combine(iodd.ImageFileDirectoryName, image);
                    // Images that are referenced but not present next to the source file are
                    // skipped without failing the registration.
                    if (File.Exists(source))
                    {
                        File.Copy(source, Path.Combine(directory, image), true);
                    }
                }
                // From here on the entry points at the copy, so later image lookups and Delete act
                // on the folder under the system path, not on the folder the file came from.
                iodd.ImageFileDirectoryName = directory;
            }
            catch (Exception ex)
            {
                ConetLog.Print(LogLevels.WRN, LogTypes.Application, "IODDの登録に失敗 msg:" + ex.Message);
                return false;
            }

            // The entry is added only after all copying succeeded; an exception returns before
            // this line.
            this.Iodds.Add(iodd);
            return true;
        }

        /// <summary>
        /// 登録済みのIODDを削除します。
        /// </summary>
        /// <param name="key">IODDのキー</param>
        public void Delete(string key)
        {
            // Matches by Key only; an unknown key does nothing.
            var iodd = this.Iodds.FirstOrDefault(x => x.Key == key);
            if (iodd == null)
            {
                return;
            }

            this.Iodds.Remove(iodd);
            // The folder is deleted recursively, taking the XML and the copied images with it.
            if (Directory.Exists(iodd.ImageFileDirectoryName))
            {
                Directory.Delete(iodd.ImageFileDirectoryName, true);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// IODDファイルを読み込みます（読めない場合はnull）。
        /// </summary>
        private static IODDInfo Read(string path)
        {
            try
            {
                // ImageFileDirectoryName starts as the file's own folder, made absolute, because
                // the description names its images relative to that folder.
                return new IODDInfo(IOLinkDeviceDescription_t.Load(path))
                {
                    FileName = Path.GetFileName(path),
                    ImageFileDirectoryName = Path.GetDirectoryName(Path.GetFullPath(path)),
                };
            }
            catch (Exception ex)
            {
                ConetLog.Print(LogLevels.WRN, LogTypes.Application, "IODDの読み込みに失敗 " + path + " msg:" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 同じベンダーID・デバイスIDの登録を探します。
        /// </summary>
        private IODDInfo Find(IOLinkDeviceDescription_t description)
        {
            // The first entry whose vendor ID and device ID both match is returned; version and
            // release date play no part in the match.
            return this.Iodds.FirstOrDefault(x => x.CurrentDescription.DeviceIdentity.VendorId == description.DeviceIdentity.VendorId
                && x.CurrentDescription.DeviceIdentity.DeviceId == description.DeviceIdentity.DeviceId);
        }

        /// <summary>
        /// 版を発行日、次に版数で比べます。
        /// </summary>
        private static int Compare(DocumentInfo_t a, DocumentInfo_t b)
        {
            // Release date decides first; only equal dates fall back to an ordinal, case-sensitive
            // comparison of the version strings.
            var compare = a.ReleaseDate.CompareTo(b.ReleaseDate);
            return compare != 0 ? compare : string.CompareOrdinal(a.Version, b.Version);
        }

        #endregion
    }
}
