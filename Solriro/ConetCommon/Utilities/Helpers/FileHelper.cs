/*
 * Saves and loads objects with the DataContract serializers as plain or indented XML, JSON or
 * binary XML, and opens or deletes files. For XML saves given a file version, Serialize stamps the
 * root with FileVersion, SoftVersion and a Hash. The versioned Deserialize checks that hash before
 * reading and compares versions after. ReadObject holds the reading code for every format.
 * GetRootAttribute and GetHash serve both the writing and the checking side.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using ConetCommon.Logs;

namespace ConetCommon.Utilities.Helpers
{
    /// <summary>
    /// ファイル操作. Objects are written with the DataContract serializers. When a file version is
    /// given, the root element of an XML file also carries FileVersion, SoftVersion and a Hash
    /// (SHA-256 of the root element read without insignificant white space), so that a file
    /// changed outside the tool is detected on reading.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Names of the root attributes written by Serialize and read back by GetXmlFileVersion,
        /// CheckXmlFileHash and the versioned Deserialize.
        /// </summary>
        private const string FileVersionAttribute = "FileVersion";
        private const string SoftVersionAttribute = "SoftVersion";
        private const string HashAttribute = "Hash";

        /// <summary>
        /// 保存形式
        /// </summary>
        public enum SerializeFormat
        {
            /// <summary>XML (インデント無し)</summary>
            Normal,
            /// <summary>XML (インデント有り)</summary>
            Indent,
            /// <summary>JSON</summary>
            Json,
            /// <summary>XML (インデント有り, for files the user exchanges)</summary>
            Xml,
            /// <summary>バイナリXML</summary>
            Binary,
        }

        /// <summary>
        /// 読込結果
        /// </summary>
        public enum DeserializeErrors
        {
            /// <summary>読込成功 (バージョン指定なし)</summary>
            None,
            NoError,
            /// <summary>読込成功 (バージョン一致)</summary>
            Success,
            Same,
            NoSigned,
            Owner,
            /// <summary>ハッシュ不一致 (改ざん)</summary>
            DataNotFound,
            /// <summary>型が解決できない (新しいバージョンのファイル)</summary>
            SymbolNotFound,
            /// <summary>ファイルが開けない</summary>
            OpenError,
            /// <summary>その他のエラー</summary>
            OtherError,
            /// <summary>ファイルのバージョンが古い</summary>
            VersionOld3,
            /// <summary>ファイルのバージョンが新しい</summary>
            VersionNew3,
            /// <summary>ファイル読込失敗</summary>
            FailedFileRead,
        }

        /// <summary>
        /// ハッシュ確認結果
        /// </summary>
        public enum CheckXmlFileHashResultType
        {
            /// <summary>一致</summary>
            Success,
            /// <summary>ハッシュなし</summary>
            Unknown,
            /// <summary>不一致</summary>
            Fail,
        }

        /// <summary>
        /// オブジェクトを保存する
        /// </summary>
        /// <returns>成功時true</returns>
        public static bool Serialize<T>(T obj, string path, SerializeFormat format = SerializeFormat.Normal, Version fileVersion = null, string softVersion = null, IEnumerable<Type> knownTypes = null)
        {
            try
            {
                // JSON output gets no version stamp or hash. fileVersion and softVersion are
                // ignored for this format and for Binary.
                if (format == SerializeFormat.Json)
                {
                    // File.Create overwrites any existing file at the path.
                    using (var stream = File.Create(path))
                    {
                        new DataContractJsonSerializer(typeof(T), knownTypes).WriteObject(stream, obj);
                    }

                    return true;
                }

                var serializer = new DataContractSerializer(typeof(T), knownTypes);
                // Binary XML is written straight to the file through a binary XmlDictionaryWriter,
                // which ReadObject reads back with CreateBinaryReader.
                if (format == SerializeFormat.Binary)
                {
                    using (var stream = File.Create(path))
                    using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
                    {
                        serializer.WriteObject(writer, obj);
                    }

                    return true;
                }

                // The XML formats are first built in memory, so attributes can be added to the
                // root element before anything reaches disk.
                var doc = new XmlDocument() { PreserveWhitespace = true };
                // The writer is disposed before doc is used, because the serialized content is
                // added to the document when the writer closes.
                using (var writer = doc.CreateNavigator().AppendChild())
                {
                    serializer.WriteObject(writer, obj);
                }

                if (fileVersion != null)
                {
                    // A null softVersion is written as an empty attribute, so with a file version
                    // the root always carries all three attributes.
                    doc.DocumentElement.SetAttribute(FileVersionAttribute, fileVersion.ToString());
                    doc.DocumentElement.SetAttribute(SoftVersionAttribute, softVersion ?? string.Empty);
                    // Hash is set last so that it covers FileVersion and SoftVersion; editing
                    // either in the file later makes CheckXmlFileHash return Fail. GetHash drops
                    // insignificant white space, so the indentation added when writing below does
                    // not enter the hash.
                    doc.DocumentElement.SetAttribute(HashAttribute, GetHash(doc.OuterXml));
                }

                // Only Normal is written without indentation. Indent and Xml are both indented
                // here.
                var settings = new XmlWriterSettings() { Indent = format != SerializeFormat.Normal };
                using (var writer = XmlWriter.Create(path, settings))
                {
                    doc.Save(writer);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every exception, including I/O and serializer errors, is logged and turned into
                // false, so none reaches the caller.
                ConetLog.Print(LogLevels.Error, LogTypes.Common, "Serialize failed: " + path + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 既知の型を指定してオブジェクトを保存する
        /// </summary>
        /// <returns>成功時true</returns>
        public static bool Serialize<T>(T obj, List<Type> knownTypes, string path, SerializeFormat format, Version fileVersion = null, string softVersion = null)
        {
            // Only reorders the arguments for the main overload, passing the List as the known
            // types.
            return Serialize(obj, path, format, fileVersion, softVersion, knownTypes);
        }

        /// <summary>
        /// オブジェクトを読み込む
        /// </summary>
        /// <returns>読み込んだオブジェクト. ファイルが無い, 読めない場合はdefault</returns>
        /// <exception cref="IOException">ファイルが使用中など</exception>
        public static T Deserialize<T>(string path, SerializeFormat format = SerializeFormat.Normal)
        {
            // A missing file returns default without a log entry, the same result as an unreadable
            // one.
            if (!File.Exists(path))
            {
                return default(T);
            }

            try
            {
                // No hash or version check is made here, even on a file stamped by Serialize.
                return (T)ReadObject(typeof(T), path, format, null);
            }
            catch (Exception ex) when (ex is SerializationException || ex is XmlException || ex is InvalidCastException)
            {
                // Only serializer, XML and cast failures become default. Other exceptions, such as
                // an IOException for a file in use or an UnauthorizedAccessException, reach the
                // caller.
                ConetLog.Print(LogLevels.Warning, LogTypes.Common, "Deserialize failed: " + path + " " + ex.Message);
                return default(T);
            }
        }

        /// <summary>
        /// オブジェクトを読み込む. With a file version the hash and the version of the file are
        /// checked: a changed file gives DataNotFound and no object, an older or newer file gives
        /// VersionOld3 or VersionNew3 with the object, an equal one Success. Without a file version
        /// a readable file gives None.
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="obj">読み込んだオブジェクト (失敗時は変更しない)</param>
        /// <param name="format">保存形式</param>
        /// <param name="fileVersion">現在のファイルバージョン</param>
        /// <param name="softVersion">現在のソフトバージョン (ログ用)</param>
        /// <param name="knownTypes">既知の型</param>
        /// <returns>読込結果</returns>
        public static DeserializeErrors Deserialize<T>(string path, ref object obj, SerializeFormat format = SerializeFormat.Normal, Version fileVersion = null, string softVersion = null, List<Type> knownTypes = null)
        {
            // A missing file is reported as OpenError before anything is read, and obj stays as it
            // was.
            if (!File.Exists(path))
            {
                return DeserializeErrors.OpenError;
            }

            try
            {
                // The hash is checked only when a version is given. A file without a Hash
                // attribute gives Unknown and is accepted; only a mismatch rejects the file, as
                // DataNotFound, before deserializing. A JSON or binary file has no root attribute
                // readable as text XML, so it also counts as Unknown.
                if (fileVersion != null && CheckXmlFileHash(path) == CheckXmlFileHashResultType.Fail)
                {
                    ConetLog.Print(LogLevels.Warning, LogTypes.Common, "Hash mismatch: " + path);
                    return DeserializeErrors.DataNotFound;
                }

                // obj is assigned only after a successful read, so every failure path leaves the
                // caller's object untouched.
                obj = ReadObject(typeof(T), path, format, knownTypes);
            }
            catch (SerializationException ex)
            {
                // SerializationException maps to SymbolNotFound.
                ConetLog.Print(LogLevels.Warning, LogTypes.Common, "Deserialize failed: " + path + " " + ex.Message);
                return DeserializeErrors.SymbolNotFound;
            }
            catch (IOException ex)
            {
                // IOException maps to OpenError, including one raised while reading the file for
                // the hash check.
                ConetLog.Print(LogLevels.Warning, LogTypes.Common, "Deserialize failed: " + path + " " + ex.Message);
                return DeserializeErrors.OpenError;
            }
            catch (Exception ex)
            {
                // Everything else maps to OtherError, including an XmlException raised while
                // GetHash parses a malformed file.
                ConetLog.Print(LogLevels.Warning, LogTypes.Common, "Deserialize failed: " + path + " " + ex.Message);
                return DeserializeErrors.OtherError;
            }

            // Without a version, a successful read gives None whatever attributes the file has.
            if (fileVersion == null)
            {
                return DeserializeErrors.None;
            }

            var readVersion = GetXmlFileVersion(path);
            // A file without a readable FileVersion is treated like an equal one and gives
            // Success.
            if (readVersion == null || readVersion.CompareTo(fileVersion) == 0)
            {
                return DeserializeErrors.Success;
            }

            // Versions differ here. Reading a file stamped 1.2 with fileVersion 1.3 gives
            // VersionOld3, and with 1.1 gives VersionNew3; either way obj already holds the
            // object. Version treats unset parts as lower, so "1.2" counts as older than "1.2.0".
            ConetLog.Print(LogLevels.Info, LogTypes.Common, string.Format("File version {0} (soft {1}), expected {2} (soft {3}): {4}",
                readVersion, GetRootAttribute(path, SoftVersionAttribute), fileVersion, softVersion, path));
            return readVersion.CompareTo(fileVersion) < 0 ? DeserializeErrors.VersionOld3 : DeserializeErrors.VersionNew3;
        }

        /// <summary>
        /// 既知の型を指定してBinary形式のファイルを読み込む
        /// </summary>
        /// <returns>成功時None, 失敗時FailedFileRead</returns>
        public static DeserializeErrors Deserialize<T>(string path, out object obj, List<Type> knownTypes)
        {
            // obj is null on every failure path, whereas the ref overload leaves it unchanged.
            obj = null;
            try
            {
                // The format is always Binary, so this overload cannot read files that Serialize
                // wrote in XML or JSON.
                obj = ReadObject(typeof(T), path, SerializeFormat.Binary, knownTypes);
                return DeserializeErrors.None;
            }
            catch (Exception ex)
            {
                // Any exception, including a missing file, is logged and returned as
                // FailedFileRead.
                ConetLog.Print(LogLevels.Warning, LogTypes.Common, "Deserialize failed: " + path + " " + ex.Message);
                return DeserializeErrors.FailedFileRead;
            }
        }

        /// <summary>
        /// XMLファイルのバージョンを取得する
        /// </summary>
        /// <returns>バージョン. 無い, 読めない場合はnull</returns>
        public static Version GetXmlFileVersion(string path)
        {
            Version version;
            // Version.TryParse returns false for null, so a missing attribute or an unreadable
            // file also gives null.
            return Version.TryParse(GetRootAttribute(path, FileVersionAttribute), out version) ? version : null;
        }

        /// <summary>
        /// XMLファイルのハッシュを確認する
        /// </summary>
        /// <returns>一致時Success, ハッシュが無い場合Unknown, 不一致時Fail</returns>
        public static CheckXmlFileHashResultType CheckXmlFileHash(string path)
        {
            // The whole file text is read first, and GetRootAttribute then reopens the file for
            // the stored hash. Errors from ReadAllText propagate to the caller.
            var xml = File.ReadAllText(path);
            var hash = GetRootAttribute(path, HashAttribute);
            // An absent or empty Hash attribute is reported as Unknown rather than Fail.
            if (string.IsNullOrEmpty(hash))
            {
                return CheckXmlFileHashResultType.Unknown;
            }

            // The file text still contains the Hash attribute, but GetHash strips it before
            // hashing, so the stored value can match.
            return GetHash(xml) == hash ? CheckXmlFileHashResultType.Success : CheckXmlFileHashResultType.Fail;
        }

        /// <summary>
        /// ファイルを削除する
        /// </summary>
        public static void Delete(string path)
        {
            // File.Delete does not throw when the file is absent. It throws when the folder does
            // not exist, access is denied or the file is in use.
            File.Delete(path);
        }

        /// <summary>
        /// ファイルを関連付けられたアプリケーションで開く
        /// </summary>
        public static void Execute(string path)
        {
            // Shell execute lets Windows pick the program associated with the file's extension.
            // The started process is not tracked.
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        /// <summary>
        /// PDFファイルを開く
        /// </summary>
        public static void OpenPdf(string path)
        {
            // Nothing checks that the file is a PDF; it opens with whatever program is registered
            // for its extension.
            Execute(path);
        }

        /// <summary>
        /// Shared reader for every Deserialize overload. Normal, Indent and Xml all take the
        /// default branch, since they differ only in indentation.
        /// </summary>
        private static object ReadObject(Type type, string path, SerializeFormat format, IEnumerable<Type> knownTypes)
        {
            // The stream is opened once and disposed after the serializer returns, also when it
            // throws.
            using (var stream = File.OpenRead(path))
            {
                switch (format)
                {
                    case SerializeFormat.Json:
                        return new DataContractJsonSerializer(type, knownTypes).ReadObject(stream);

                    case SerializeFormat.Binary:
                        // Max quotas lift the binary reader's limits on string length, array size
                        // and depth, so large saved objects can be read.
                        using (var reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
                        {
                            return new DataContractSerializer(type, knownTypes).ReadObject(reader);
                        }

                    default:
                        // DTDs are prohibited and no resolver is set, so a DOCTYPE throws
                        // XmlException and no external entity is fetched.
                        using (var reader = XmlReader.Create(stream, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                        {
                            return new DataContractSerializer(type, knownTypes).ReadObject(reader);
                        }
                }
            }
        }

        private static string GetRootAttribute(string path, string name)
        {
            try
            {
                using (var reader = XmlReader.Create(path, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    // MoveToContent skips the declaration, comments and white space to land on the
                    // root element. GetAttribute returns null when the attribute is absent.
                    reader.MoveToContent();
                    return reader.GetAttribute(name);
                }
            }
            catch (Exception ex) when (ex is XmlException || ex is IOException || ex is UnauthorizedAccessException)
            {
                // A malformed, missing or inaccessible file gives null, which callers treat as an
                // absent attribute; FileNotFoundException is an IOException.
                return null;
            }
        }

        /// <summary>
        /// SHA-256 of the root element without its Hash attribute, read without insignificant
        /// white space, so indenting the file does not change it.
        /// </summary>
        private static string GetHash(string xml)
        {
            // No resolver is set, so nothing external is fetched while parsing.
            var doc = new XmlDocument() { XmlResolver = null };
            // LoadXml runs with PreserveWhitespace false, so white space between elements is
            // dropped and indentation does not enter the hash.
            doc.LoadXml(xml);
            // Removing Hash makes the result the same for text taken before the attribute was
            // added, as in Serialize, and for a saved file that contains it.
            doc.DocumentElement.RemoveAttribute(HashAttribute);
            using (var sha = SHA256.Create())
            {
                // Only the root element is hashed, so the XML declaration does not matter. SHA-256
                // gives 32 bytes, which Base64 turns into a 44-character string.
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(doc.DocumentElement.OuterXml)));
            }
        }
    }
}
