/*
 * Shapes for deserialising a room response: a count, and a value object whose items array holds
 * the Room records.
 */
using System.Net.Http;
using HtmlAgilityPack;
using Newtonsoft.Json;
using SQLite;

namespace Myapp
{
    public class RoomItems
    {
        public RoomItems()
        {
        }

        public Room[] items { get; set; }
    }

    public class RoomObject
    {
        public RoomObject()
        {
        }
        public int count { get; set; } // count
        public RoomItems value { get; set; } // value items
    }
}
