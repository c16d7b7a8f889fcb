/*
 * Wraps the SQLite connection from the ISQLite dependency service with queries and writes on the
 * room table. The lock object is static, so all RoomTable instances take turns on the database.
 * Each query returns a list built while the lock is held.
 */
using System.Net.Http;
using HtmlAgilityPack;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Xamarin.Forms;

namespace Myapp
{
    public class RoomTable
    {

        static object locker = new object();

        SQLiteConnection database;
        public RoomTable()
        {
            database = DependencyService.Get<ISQLite>().GetConnection();
        }

        public IEnumerable<Room> GetItems()
        {
            lock (locker)
            {
                return (from i in database.Table<Room>() select i).ToList();
            }
        }

        public IEnumerable<Room> GetItemsAll()
        {
            lock (locker)
            {
                // Rows come back sorted by pricenew, ascending.
                return (database.Query<Room>("select * from room order by pricenew"));
            }
        }

        public IEnumerable<Room> GetItemsAllLink(string parent)
        {
            lock (locker)
            {
                // The parent value is bound to the ? placeholder rather than spliced into the SQL;
                // matching rows come back ordered by itemid.
                return (database.Query<Room>("select * from room where link=? order by itemid", parent));
            }
        }

        public Room GetItem(int id)
        {
            lock (locker)
            {
                // Returns null when no row has that itemid.
                return database.Table<Room>().FirstOrDefault(x => x.itemid == id);
            }
        }

        public int GetCount()
        {
            lock (locker)
            {
                return database.ExecuteScalar<int>("select count(1) from room");
            }
        }

        public int GetMaxStamp()
        {
            lock (locker)
            {
                return database.ExecuteScalar<int>("select max(stamp) from room");
            }
        }

        public int SaveItem(Room item)
        {
            lock (locker)
            {
                // InsertOrReplace overwrites a row with the same primary key and returns the
                // number of rows written.
                return database.InsertOrReplace(item);
            }
        }

        public int DeleteItem(int id)
        {
            lock (locker)
            {
                // Deletes by primary key and returns the number of rows removed.
                return database.Delete<Room>(id);
            }
        }



    }
}
