/*
 * Keeps one process-wide settings object that is read from appSettings.config in the system
 * folder, saved whenever a persisted property changes, and reloaded when the file changes on disk.
 * The Instance getter builds it on first use. It deserializes the file, rewrites the root
 * namespace and retries if that fails, copies any HGUnitLabelDictionary entries into the label
 * dictionary, and falls back to defaults. It then starts a FileSystemWatcher and sets isLoad.
 * Setters and SetLabel call Save only once isLoad is true, all under FileLockObject. A file change
 * runs Load, which copies the file's values into the instance with isLoad cleared, and then raises
 * EventSettingsFileChanged.
 */
using ConetCommon.Logs;
using ConetCommon.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using SolveRex.Services;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// アプリケーション設定クラス
    /// </summary>
    [DataContract(IsReference = true)]
    public class AppSettings
    {
        #region メンバ変数

        /// <summary>
        /// Serializes Save, Load and the persisted setters across threads; the watcher's Changed
        /// handler runs Load on a thread-pool thread.
        /// </summary>
        private static readonly object FileLockObject = new object();

        /// <summary>
        /// ファイル名
        /// </summary>
        static readonly string FileName = "appSettings.config";

        /// <summary>
        /// 保存ファイルパス
        /// </summary>
        static readonly string FilePath = Path.Combine(AppPath.Instance.SystemPath, FileName);

        /// <summary>
        /// インスタンス
        /// </summary>
        private static AppSettings instance = null;

        /// <summary>
        /// 初期化済みか否かのフラグ
        /// </summary>
        private bool isLoad;


        /// <summary>
        /// 表示言語
        /// </summary>
        private int displayLanguage;


        /// <summary>
        /// 書込禁止機能設定フラグ
        /// </summary>
        private bool isWriteLock;


        /// <summary>
        /// 書込禁止パスワード
        /// </summary>
        private string writeLockPassword;

        /// <summary>
        /// クイックアクセスバーの設定状態
        /// </summary>
        private List<int> quickAccessMenuCheckStatus;

        /// <summary>
        /// PX ユーザゾーン設定
        /// </summary>
        private PXUserZoneSetting pxUserZoneSetting;

        /// <summary>
        /// 設定ファイル監視オブジェクト
        /// </summary>
        private FileSystemWatcher fileWatcher;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private AppSettings()
        {
            // These setters run while isLoad is still false, so building the defaults writes
            // nothing. LastFilePath, LockFileSteram and IsFileReadOnlyOpen carry no DataMember, so
            // they are never written to the file.
            LastFilePath = string.Empty;
            DisplayLanguage = -1;
            IsWriteLock = false;
            WriteLockPassword = string.Empty;
            QuickAccessMenuCheckStatus = new List<int>();
            ConetDeviceLabelDictionary = new Dictionary<string, string>();
        }

        #endregion

        #region イベント

        /// <summary>
        /// ファイルが変更されたときに発生するイベントハンドラ
        /// </summary>
        public event EventHandler EventSettingsFileChanged;

        #endregion

        #region プロパティ

        /// <summary>
        /// インスタンス
        /// </summary>
        public static AppSettings Instance
        {
            get
            {
                // Only the first call, made while there is no instance, loads; later calls return
                // the cached object. Up to three attempts are made, but only an IOException leads
                // to another attempt after a 100 ms pause. A success, a null result or any other
                // exception reaches the break at the end of the loop.
                if (instance == null)
                {
                    byte i = 0;
                    while (i < 3)
                    {
                        try
                        {
                            i++;
                            instance = FileHelper.Deserialize<AppSettings>(FilePath ?? string.Empty);

                            // The file may exist but fail to deserialize. If its root xmlns then
                            // contains HGCore.AppSetting, that text is replaced with
                            // HGEngineeringTool.Model, the file is saved and deserialization is
                            // tried once more. A root without an xmlns attribute makes xmlns null,
                            // so the access below throws and the catch logs it.
                            if (instance == null && File.Exists(FilePath))
                            {
                                var doc = new XmlDocument();
                                // With no resolver, external resources referenced by the file are
                                // not fetched while it is loaded.
                                doc.XmlResolver = null;
                                doc.Load(FilePath);
                                var xmlns = doc.DocumentElement.GetAttributeNode("xmlns");
                                if (xmlns.InnerText.IndexOf("HGCore.AppSetting") >= 0)
                                {
                                    xmlns.InnerText = xmlns.InnerText.Replace("HGCore.AppSetting", "HGEngineeringTool.Model");
                                    doc.Save(FilePath);
                                    instance = FileHelper.Deserialize<AppSettings>(FilePath ?? string.Empty);
                                }
                            }

                            if (instance != null)
                            {
                                var doc = new XmlDocument();
                                doc.XmlResolver = null;
                                doc.Load(FilePath);
                                var HGUnitLabelDictionaries = doc.DocumentElement.GetElementsByTagName("HGUnitLabelDictionary");
                                if (HGUnitLabelDictionaries.Count >= 1)
                                {
                                    // Only the first HGUnitLabelDictionary element is read, and it
                                    // replaces the whole dictionary. Each child with at least two
                                    // child nodes gives one entry. The key is the first child's
                                    // text if that child's name contains Key, otherwise the
                                    // second's. The value is the second child's text if its name
                                    // contains Value, otherwise the first's. A repeated key makes
                                    // Add throw, which the catch logs.
                                    instance.ConetDeviceLabelDictionary = new Dictionary<string, string>();
                                    foreach (XmlNode node in HGUnitLabelDictionaries[0].ChildNodes)
                                    {
                                        if (node.ChildNodes.Count >= 2)
                                        {
                                            var key = node.ChildNodes[0].Name.IndexOf("Key") >= 0 ? node.ChildNodes[0].InnerText : node.ChildNodes[1].InnerText;
                                            var value = node.ChildNodes[1].Name.IndexOf("Value") >= 0 ? node.ChildNodes[1].InnerText : node.ChildNodes[0].InnerText;
                                            instance.ConetDeviceLabelDictionary.Add(key, value);
                                        }
                                    }
                                    // This write happens before the watcher is created below, so
                                    // it does not come back as a Changed event. Save serializes
                                    // the static instance, which is already assigned at this
                                    // point.
                                    instance.Save();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (ex as IOException != null)
                            {
                                Thread.Sleep(100);
                                continue;
                            }
                            ConetLog.Print(LogLevels.Error, LogTypes.Normal, "読み込み時にエラー発生\r\nmsg" + ex.Message);
                        }

                        break;
                    }

                    // Reached when the file is missing, still failing after three IOExceptions, or
                    // failing with another exception; Save is then asked to write the defaults
                    // out.
                    if (instance == null)
                    {
                        instance = new AppSettings();
                        instance.Save();
                    }

                    if (instance.fileWatcher == null)
                    {
                        // Save's own writes are LastWrite changes too. From here on, every save,
                        // including those made by this process, leads to FileWatcher_Changed, a
                        // reload and EventSettingsFileChanged.
                        instance.fileWatcher = new FileSystemWatcher();
                        instance.fileWatcher.Path = AppPath.Instance.SystemPath;
                        instance.fileWatcher.NotifyFilter = NotifyFilters.LastWrite;
                        instance.fileWatcher.Filter = FileName;
                        instance.fileWatcher.Changed += instance.FileWatcher_Changed;

                        instance.fileWatcher.EnableRaisingEvents = true;
                    }


                    // Set last, so that setters invoked during the loading above only store their
                    // values.
                    instance.isLoad = true;
                }

                return instance;
            }
        }

        /// <summary>
        /// 直前に使用したファイルパス
        /// </summary>
        public string LastFilePath { get; set; }

        /// <summary>
        /// ファイルロック用のファイルストリーム
        /// </summary>
        public FileStream LockFileSteram { get; set; }

        /// <summary>
        /// 読み取り専用でプロジェクトファイルを開いているか否か
        /// </summary>
        public bool IsFileReadOnlyOpen { get; set; }

        /// <summary>
        /// 表示言語
        /// </summary>
        [DataMember]
        public int DisplayLanguage
        {
            get { return this.displayLanguage; }
            set
            {
                // Each persisted setter follows this pattern: store the value and, once the
                // instance is loaded, rewrite the whole file. Load holds the same lock while it
                // calls these setters; C# locks are reentrant, so that nested entry does not
                // block.
                lock (FileLockObject)
                {
                    this.displayLanguage = value;
                    if (this.isLoad)
                    {
                        this.Save();
                    }
                }
            }
        }

        /// <summary>
        /// 書込禁止機能設定フラグ
        /// </summary>
        [DataMember]
        public bool IsWriteLock
        {
            get { return this.isWriteLock; }
            set
            {
                lock (FileLockObject)
                {
                    this.isWriteLock = value;
                    if (this.isLoad)
                    {
                        this.Save();
                    }
                }
            }
        }

        /// <summary>
        /// 書込禁止パスワード
        /// </summary>
        [DataMember]
        public string WriteLockPassword
        {
            get
            {
                return this.writeLockPassword;
            }
            set
            {
                lock (FileLockObject)
                {
                    this.writeLockPassword = value;
                    if (this.isLoad)
                    {
                        this.Save();
                    }
                }
            }
        }

        /// <summary>
        /// クイックアクセスバーの設定状態
        /// </summary>
        [DataMember]
        public List<int> QuickAccessMenuCheckStatus
        {
            get
            {
                return this.quickAccessMenuCheckStatus;
            }
            set
            {
                lock (FileLockObject)
                {
                    // The getter hands out this same list, so adding or removing items in place
                    // changes the value in memory without saving. Only assigning a list triggers
                    // Save.
                    this.quickAccessMenuCheckStatus = value;
                    if (this.isLoad)
                    {
                        this.Save();
                    }
                }
            }
        }

        /// <summary>
        /// PX ユーザゾーン設定
        /// </summary>
        [DataMember]
        public PXUserZoneSetting PXUserZoneSetting
        {
            get
            {
                // A missing value is replaced by a new default on first read. Every read returns a
                // deep copy, so edits to the returned object change nothing stored. The edited
                // object has to be assigned back through the setter to be kept and saved.
                if (pxUserZoneSetting == null)
                {
                    pxUserZoneSetting = new PXUserZoneSetting();
                }

                return DeepCopyHelper.DeepCopy<PXUserZoneSetting>(pxUserZoneSetting);
            }
            set
            {
                lock (FileLockObject)
                {
                    this.pxUserZoneSetting = value;
                    if (this.isLoad)
                    {
                        this.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Conet 機器ラベル辞書（ファイルに保存するため、基底クラスに依存するプロパティは定義できない。）
        /// </summary>
        [DataMember]
        private Dictionary<string, string> ConetDeviceLabelDictionary { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Conet 機器ラベルを取得する
        /// </summary>
        /// <param name="key">シリアル番号。もしくは機器固有のキー</param>
        /// <returns></returns>
        public string GetLabel(string key)
        {
            // An unknown key yields an empty string; a null key makes ContainsKey throw
            // ArgumentNullException.
            if (ConetDeviceLabelDictionary == null)
            {
                ConetDeviceLabelDictionary = new Dictionary<string, string>();
            }

            if (!ConetDeviceLabelDictionary.ContainsKey(key))
            {
                return string.Empty;
            }

            return ConetDeviceLabelDictionary[key];
        }

        /// <summary>
        /// Conet 機器ラベルを設定する
        /// </summary>
        /// <param name="key">シリアル番号。</param>
        /// <param name="label">Conet 機器ラベル</param>
        public void SetLabel(string key, string label)
        {
            lock (FileLockObject)
            {
                if (ConetDeviceLabelDictionary == null)
                {
                    ConetDeviceLabelDictionary = new Dictionary<string, string>();
                }

                // Adds a new key or overwrites the existing label, so repeated calls with the same
                // key keep one entry.
                if (!ConetDeviceLabelDictionary.ContainsKey(key))
                {
                    ConetDeviceLabelDictionary.Add(key, label);
                }
                else
                {
                    ConetDeviceLabelDictionary[key] = label;
                }

                if (this.isLoad)
                {
                    this.Save();
                }
            }
        }

        /// <summary>
        /// 読込
        /// </summary>
        /// <returns>読込成否</returns>
        public bool Load()
        {
            lock (FileLockObject)
            {
                // Up to three attempts are made. A null result or an IOException waits 100 ms and
                // tries again; any other exception is logged and returns false. True is also
                // returned when all three attempts end without data, and the current values then
                // stay as they were.
                byte i = 0;
                while (i < 3)
                {
                    try
                    {
                        i++;
                        var loadSetting = FileHelper.Deserialize<AppSettings>(FilePath ?? string.Empty);
                        if (loadSetting != null)
                        {
                            // isLoad is cleared while the loaded values are copied, so the setters
                            // do not call Save. A save here would write the file, fire the watcher
                            // and start another Load. The finally block restores isLoad after each
                            // attempt, including attempts that end in continue or return.
                            instance.isLoad = false;
                            instance.DisplayLanguage = loadSetting.DisplayLanguage;
                            instance.IsWriteLock = loadSetting.IsWriteLock;
                            instance.WriteLockPassword = loadSetting.WriteLockPassword;
                            instance.QuickAccessMenuCheckStatus = loadSetting.QuickAccessMenuCheckStatus;
                            // The getter on loadSetting returns a deep copy, so the instance does
                            // not share this object with the freshly loaded settings.
                            instance.PXUserZoneSetting = loadSetting.PXUserZoneSetting;
                            instance.ConetDeviceLabelDictionary = loadSetting.ConetDeviceLabelDictionary;
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex as IOException != null)
                        {
                            Thread.Sleep(100);
                            continue;
                        }
                        ConetLog.Print(LogLevels.Error, LogTypes.Normal, "読み込み時にエラー発生\r\nmsg" + ex.Message);
                        return false;
                    }
                    finally
                    {
                        instance.isLoad = true;
                    }

                }

                return true;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void Save()
        {
            lock (FileLockObject)
            {
                // Always serializes the static instance rather than this. Up to three tries are
                // made: a false result from FileHelper.Serialize is logged and followed by a 100
                // ms pause. After the third failure the method returns with no further signal to
                // the caller.
                byte i = 0;
                while (i < 3)
                {
                    i++;
                    if (FileHelper.Serialize(instance, FilePath ?? string.Empty))
                    {
                        break;
                    }

                    ConetLog.Print(LogLevels.Error, LogTypes.Normal, "通常は保存できるファイル。できなくても、ユーザ設定が保存されないが継続は可能");
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// ファイル監視オブジェクト変更時処理
        /// </summary>
        /// <param name="sender">イベントを発生したオブジェクト</param>
        /// <param name="e">ファイルサステムイベント引数</param>
        private void FileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Runs on the watcher's thread, so handlers of EventSettingsFileChanged are called
            // there too. The event is raised with null arguments even when Load returned false.
            Load();

            EventSettingsFileChanged?.Invoke(this, null);
        }
        #endregion
    }
}
