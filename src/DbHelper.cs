/*
 * Opens one shared Iridium StorageContext over a SQLite file in the user's personal folder and
 * creates tables for the model types. Database builds the context on first use under a static
 * lock. The DbHelper constructor goes through Database, so constructing a DbHelper also opens the
 * database.
 */
using System;
using System.IO;

using Iridium.DB;
using Norvezo.Model;

namespace Norvezo
{
    public class DbHelper
    {
        private static string DatabasePath
        {
            get
            {
                const string sqliteFilename = "norvezo_ralbenia_iridium.db";
                // The file name is fixed and the folder comes from the platform, so every caller
                // reaches the same database file.
                string libraryPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                return Path.Combine(libraryPath, sqliteFilename);
            }
        }

        public DbHelper()
        {
            // Only the types listed here get a table from this constructor, and the first call
            // here opens the context.
            Database.CreateTable<Event>();
            Database.CreateTable<MenuItem>();
            Database.CreateTable<Banner>();
            Database.CreateTable<Survey>();
            Database.CreateTable<ScheduleItem>();
            Database.CreateTable<Speaker>();
            Database.CreateTable<Partner>();
            Database.CreateTable<Participant>();
            Database.CreateTable<Download>();
            Database.CreateTable<ScheduleSpeakers>();
            Database.CreateTable<SponsorClass>();
            Database.CreateTable<Insight>();
            Database.CreateTable<About>();
            Database.CreateTable<Fable>();
            Database.CreateTable<Release>();
        }

        private static StorageContext _database;
        public static StorageContext Database
        {
            get
            {
                // Lazy creation under the lock, so two threads reaching this at once share one
                // context.
                lock (locker)
                {
                    if (_database == null)
                    {
                        _database = new StorageContext(new SqliteDataProvider(DatabasePath, default(SqliteDateFormat)));
                    }
                    return _database;
                }
            }
        }
        /// <summary>
        /// Static field initializers run before any static member is used, so the lock object
        /// exists before the first Database access.
        /// </summary>
        static object locker = new object();

    }
}
