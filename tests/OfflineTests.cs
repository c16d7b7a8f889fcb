/*
 * Exercises the offline data path end to end. The tests build a ustar archive in memory, serve it
 * from a local HttpListener, download and extract it through RoomWebservice, then read the
 * extracted SQLite database through RoomTable and PhotoTable. The archive holds either a generated
 * hhotel.db3 or plain folders and files, and extracted files land in Mydownload.LocalFolder.
 * Progress reports go out through MessagingCenter under the Message given to the download. A
 * damaged header must stop extraction with TarException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace Myapp.Tests
{
    [Collection("phone")]
    public class OfflineTests
    {
        readonly PhoneFixture phone;

        /// <summary>
        /// xUnit makes a new instance for each test, so the app is started once per test before any
        /// download.
        /// </summary>
        public OfflineTests(PhoneFixture phone)
        {
            this.phone = phone;
            phone.Start();
        }

        static string Local(string name)
        {
            return Path.Combine(Mydownload.LocalFolder, name);
        }

        /// <summary>
        /// A ustar header block, its checksum filled in.
        /// </summary>
        static byte[] Header(string name, long size, char type)
        {
            // The 512-byte block follows the ustar layout. The name sits at 0, and the octal mode,
            // owner id and group id at 100, 108 and 116. The 11-digit octal size and modification
            // time sit at 124 and 136, the type flag at 156, magic "ustar" and version "00" at 257
            // and 263, and owner and group names at 265 and 297.
            var block = new byte[512];
            Action<int, string> put = (offset, text) => Encoding.ASCII.GetBytes(text).CopyTo(block, offset);
            put(0, name);
            put(100, "0000644");
            put(108, "0001750");
            put(116, "0001750");
            // Example: a 20000-byte file gives octal 47040, padded to 00000047040.
            put(124, Convert.ToString(size, 8).PadLeft(11, '0'));
            // A fixed modification time, which the extracted hhotel.db3 is later expected to carry
            // as its last write time.
            put(136, Convert.ToString(1700000000L, 8).PadLeft(11, '0'));
            // The checksum field counts as eight spaces while the sum is taken, as the format
            // requires.
            put(148, "        ");
            block[156] = (byte)type;
            put(257, "ustar");
            put(263, "00");
            put(265, "hotel");
            put(297, "hotel");
            // Written last, once every other field is in place, because each field counts in the
            // sum. It is stored as six octal digits, a NUL and a space.
            put(148, Convert.ToString(block.Sum(b => (long)b), 8).PadLeft(6, '0') + "\0 ");
            return block;
        }

        static byte[] Tar(params KeyValuePair<string, byte[]>[] files)
        {
            var tar = new MemoryStream();
            foreach (var file in files)
            {
                // A null body marks a directory entry (type '5', size 0, no data); any other body
                // is a regular file (type '0').
                bool folder = file.Value == null;
                tar.Write(Header(file.Key, folder ? 0 : file.Value.Length, folder ? '5' : '0'), 0, 512);
                if (!folder)
                {
                    tar.Write(file.Value, 0, file.Value.Length);
                    // Pads the data to the next 512-byte boundary. 10 bytes take 502 zeros, and
                    // 20000 bytes (32 past 39 full blocks) take 480. An exact multiple takes none,
                    // thanks to the outer % 512.
                    tar.Write(new byte[(512 - file.Value.Length % 512) % 512], 0, (512 - file.Value.Length % 512) % 512);
                }
            }
            // Two zero blocks end the archive.
            tar.Write(new byte[1024], 0, 1024);
            return tar.ToArray();
        }

        /// <summary>
        /// The offline database: rooms and photos, a hotel and its description tables.
        /// </summary>
        static byte[] Database()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db3");
            using (var db = new SQLiteConnection(path))
            {
                // Room and Photo tables come from those classes' mappings. The store table and the
                // description tables are made by hand, with the column names the tests below read
                // back.
                db.CreateTable<Room>();
                db.CreateTable<Photo>();
                db.Execute("create table store (itemid integer primary key, store text, image text)");
                db.Execute("insert into store values (101, 'Hotel Monas Indah', 'http://img.example/hotel/101.jpg')");
                var tables = new[] { "propertydescriptionlist propertydescription", "propertylocationlist PropertyLocationDescription", "AreaAttractionsList AreaAttractions",
                    "DiningDescriptionLIst PropertyDiningDescription", "PolicyDescriptionList PolicyDescription", "PropertyAmenitiesList PropertyAmenitiesDescription",
                    "PropertyBusinessAmenitiesList PropertyBusinessAmenitiesDescription", "PropertyFeesList PropertyFeesDescription", "PropertyMandatoryFeesList PropertyMandatoryFeesDescription",
                    "PropertyRoomsList PropertyRoomsDescription", "RecreationDescriptionList RecreationDescription", "SpaDescriptionList SpaDescription", "WhatToExpectList WhatToExpect" };
                // Each entry pairs a table name with its text column. Every table gets one row for
                // hotel 101 reading "<column> of 101", except SpaDescriptionList, which stays
                // empty.
                foreach (var table in tables.Select(t => t.Split(' ')))
                {
                    db.Execute("create table " + table[0] + " (eanhotelid integer, " + table[1] + " text)");
                    if (table[0] != "SpaDescriptionList")
                        db.Execute("insert into " + table[0] + " values (101, ?)", table[1] + " of 101");
                }
            }
            // Read after the using block has closed the connection, so the whole database is on
            // disk and the file can be deleted.
            var bytes = File.ReadAllBytes(path);
            File.Delete(path);
            return bytes;
        }

        /// <summary>
        /// Serves body at http://127.0.0.1:PORT/name until the listener is closed.
        /// </summary>
        static string Serve(string name, byte[] body, out HttpListener listener)
        {
            // Every request on this port gets the same body whatever the path, so the name in the
            // returned URL matters only to the caller.
            int port = PhoneFixture.FreePort();
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // An out parameter cannot be used inside a lambda, so the loop captures this local
            // copy.
            var server = listener;
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    // Closing the listener makes GetContext throw, which ends the loop and the
                    // task.
                    try { context = server.GetContext(); } catch (Exception) { return; }
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            return "http://127.0.0.1:" + port + "/" + name;
        }

        static void DownloadAndExtract(byte[] tar, Message message = null)
        {
            HttpListener listener;
            string url = Serve("hhotel.tar", tar, out listener);
            try
            {
                var service = new RoomWebservice();
                // Blocks on both tasks. Extraction names the archive hhotel.tar, so DownloadAsync
                // is expected to store it under that name in the local folder.
                Assert.True(message == null ? service.DownloadAsync(url).Result : service.DownloadAsync(url, message).Result);
                Assert.True(service.ExtractAsync("hhotel.tar").Result);
            }
            finally
            {
                // Closes the listener even when an assertion fails, which also ends the serving
                // task.
                listener.Close();
            }
        }

        static Room NewRoom(int id, string link, float price, int stamp)
        {
            return new Room { itemid = id, store = "Room " + id, link = link, pricenew = price, stamp = stamp };
        }

        [Fact]
        public void DownloadedDatabaseServesTheRoomTable()
        {
            DownloadAndExtract(Tar(new KeyValuePair<string, byte[]>("hhotel.db3", Database())));
            // The extracted file takes the modification time written in its header.
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), File.GetLastWriteTimeUtc(Local("hhotel.db3")));

            var rooms = new RoomTable();
            rooms.SaveItem(NewRoom(1, "101", 90, 100));
            rooms.SaveItem(NewRoom(2, "102", 40, 300));
            rooms.SaveItem(NewRoom(3, "101", 60, 200));
            // Saving an itemid that already exists replaces that row, so the count stays at 3 and
            // the name changes.
            var replaced = NewRoom(1, "101", 95, 100);
            replaced.store = "Deluxe";
            rooms.SaveItem(replaced);

            Assert.Equal(3, rooms.GetCount());
            Assert.Equal("Deluxe", rooms.GetItem(1).store);
            Assert.Equal(new[] { 2, 3, 1 }, rooms.GetItemsAll().Select(r => r.itemid));
            Assert.Equal(new[] { 1, 3 }, rooms.GetItemsAllLink("101").Select(r => r.itemid));
            // The largest stamp among the rows, 300 from room 2.
            Assert.Equal(300, rooms.GetMaxStamp());
            // DeleteItem returns the number of rows removed, 1 here.
            Assert.Equal(1, rooms.DeleteItem(2));
            Assert.Null(rooms.GetItem(2));
            Assert.Equal(new[] { 1, 3 }, rooms.GetItems().Select(r => r.itemid));
        }

        [Fact]
        public void DownloadReportsItsProgressUnderTheMessage()
        {
            // The handler keeps only reports sent by this Message, since anything else in the
            // process could publish under the same name.
            var message = new Message();
            var reports = new List<DownloadBytesProgress>();
            MessagingCenter.Subscribe<Message, DownloadBytesProgress>(this, "DownloadBytesProgress", (sender, progress) =>
            {
                if (sender == message)
                    reports.Add(progress);
            });
            try
            {
                // A folder entry followed by a 20000-byte file. The download is expected to report
                // more than once, and extraction must create data/big.bin inside its folder.
                var tar = Tar(new KeyValuePair<string, byte[]>("data", null), new KeyValuePair<string, byte[]>("data/big.bin", new byte[20000]));
                DownloadAndExtract(tar, message);

                Assert.True(reports.Count > 1);
                // Every report carries the whole archive length as its total, and the last one is
                // marked finished with the downloaded file name.
                Assert.All(reports, r => Assert.Equal(tar.Length, r.TotalBytes));
                Assert.True(reports.Last().IsFinished);
                Assert.Equal("hhotel.tar", reports.Last().Filename);
                Assert.Equal(20000, new FileInfo(Local(Path.Combine("data", "big.bin"))).Length);
            }
            finally
            {
                // Unsubscribing in finally keeps this handler from collecting reports during later
                // tests.
                MessagingCenter.Unsubscribe<Message, DownloadBytesProgress>(this, "DownloadBytesProgress");
            }
        }

        [Fact]
        public void PhotoTableJoinsTheHotelsDescriptions()
        {
            DownloadAndExtract(Tar(new KeyValuePair<string, byte[]>("hhotel.db3", Database())));
            var photos = new PhotoTable();
            photos.SaveItem(new Photo { itemid = 5, store = "Lobi", link = "101", pricenew = 2 });
            photos.SaveItem(new Photo { itemid = 6, store = "Kolam", link = "101", pricenew = 1 });

            // The expected order is 6 then 5, not itemid order.
            Assert.Equal(new[] { 6, 5 }, photos.GetItemsAll().Select(p => p.itemid));
            Assert.Equal(new[] { 6, 5 }, photos.GetItemsAllLink("101").Select(p => p.itemid));

            // One row for hotel 101 gathers the store name and one text from each description
            // table. The fields description, location and image1 to image11 follow the order of
            // the table list in Database, so the empty spa table leaves image10 null.
            var texts = photos.GetItemsKeyon(101).Single();
            Assert.Equal("Hotel Monas Indah", texts.store);
            Assert.Equal("propertydescription of 101", texts.description);
            Assert.Equal("PropertyLocationDescription of 101", texts.location);
            Assert.Equal("AreaAttractions of 101", texts.image1);
            Assert.Equal("PropertyRoomsDescription of 101", texts.image8);
            Assert.Null(texts.image10);
            Assert.Equal("WhatToExpect of 101", texts.image11);
        }

        [Fact]
        public void ATarWithABadHeaderThrowsTarException()
        {
            var tar = Tar(new KeyValuePair<string, byte[]>("broken.txt", new byte[10]));
            // Changing the first name byte after the checksum was computed leaves the header's
            // stored checksum wrong.
            tar[0] = (byte)'X';
            // Written straight into the local folder, where a download would leave it, so only
            // extraction is tested.
            File.WriteAllBytes(Local("broken.tar"), tar);

            // Wait wraps the task's failure in AggregateException; the TarException is its inner
            // exception.
            var error = Assert.Throws<AggregateException>(() => new PhotoWebservice().ExtractAsync("broken.tar").Wait());

            Assert.IsType<TarException>(error.InnerException);
            // Nothing from the bad archive reaches the local folder.
            Assert.False(File.Exists(Local("broken.txt")));
        }
    }
}
