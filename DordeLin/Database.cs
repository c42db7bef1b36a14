/*
 * Reads product and notification lookup tables from a SQLite file opened read-only. The folder is
 * fixed at construction, and Open joins it with a file name. Open must run before either query,
 * because both use the connection it creates. GetProducts and GetNotifications each run one SELECT
 * over a whole table and build dictionaries keyed by product ID. In the notification dictionary,
 * each product maps error bits to notifications.
 */
using Microsoft.Data.Sqlite;
using Solriro.Models;
using Solriro.Types;
using System.Collections.Generic;
using System.IO;

namespace DordeLin
{
    /// <summary>
    /// 製品情報・通知情報を持つ SQLite データベース
    /// </summary>
    public class Database
    {
        /// <summary>
        /// DBファイルのあるフォルダ
        /// </summary>
        private readonly string dir;

        private SqliteConnection connection;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dir">DBファイルのあるフォルダ</param>
        public Database(string dir)
        {
            this.dir = dir;
        }

        /// <summary>
        /// DBファイルを開く（読み取り専用）
        /// </summary>
        /// <param name="file">ファイル名</param>
        public void Open(string file)
        {
            var path = Path.Combine(dir, file);
            DordeLinLog.PrintInfo("Open " + path);
            // Calling Open again disposes the previous connection first, so only one file is open
            // at a time.
            connection?.Dispose();
            // The builder produces the connection string from the combined path, and ReadOnly mode
            // lets the queries read but not write the file.
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadOnly }.ToString());
            connection.Open();
        }

        /// <summary>
        /// 製品情報を取得する
        /// </summary>
        /// <returns>プロダクトID -> 製品情報</returns>
        public Dictionary<int, Product> GetProducts()
        {
            var products = new Dictionary<int, Product>();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT ProductId, Name, Thumbnail FROM Products";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Column 0 is both the dictionary key and Product.Key. A repeated
                        // ProductId overwrites the earlier entry, so the last row read wins.
                        products[reader.GetInt32(0)] = new Product { Key = reader.GetInt32(0), Name = reader.GetString(1), Thumbnail = reader.GetString(2) };
                    }
                }
            }
            return products;
        }

        /// <summary>
        /// 通知情報を取得する
        /// </summary>
        /// <returns>プロダクトID -> (エラービット -> 通知情報)</returns>
        public Dictionary<int, Dictionary<int, Notification>> GetNotifications()
        {
            var notifications = new Dictionary<int, Dictionary<int, Notification>>();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT ProductId, Bit, DisplayCode, Title, Content, Type FROM Notifications";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A product's inner dictionary is created the first time one of its rows
                        // appears and is reused for its later rows.
                        if (!notifications.TryGetValue(reader.GetInt32(0), out var product))
                        {
                            product = new Dictionary<int, Notification>();
                            notifications.Add(reader.GetInt32(0), product);
                        }
                        // Bit is the key inside a product. A duplicate ProductId and Bit pair
                        // keeps the last row read. Type is stored as an integer and cast straight
                        // to the enum, so a number the enum does not define is kept without a
                        // check.
                        product[reader.GetInt32(1)] = new Notification
                        {
                            DisplayCode = reader.GetString(2),
                            Title = reader.GetString(3),
                            Content = reader.GetString(4),
                            Type = (ConetEnums.DeviceNotifyTypes)reader.GetInt32(5),
                        };
                    }
                }
            }
            return notifications;
        }
    }
}
