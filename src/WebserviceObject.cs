/*
 * Reply shapes of the form count plus value.items. There is one object-and-items pair each for
 * Brand, Gadget and Store arrays: the object holds the count and the value wrapper, and the
 * wrapper holds the array.
 */
namespace Myapp
{
    /// <summary>
    /// Replies shaped as count plus value.items, as RoomObject is.
    /// </summary>
    public class BrandItems
    {
        public Brand[] items { get; set; }
    }

    public class BrandObject
    {
        public int count { get; set; }
        public BrandItems value { get; set; }
    }

    public class GadgetItems
    {
        public Gadget[] items { get; set; }
    }

    public class GadgetObject
    {
        public int count { get; set; }
        public GadgetItems value { get; set; }
    }

    public class StoreItems
    {
        public Store[] items { get; set; }
    }

    public class StoreObject
    {
        /// <summary>
        /// The count comes from the reply itself; nothing here ties it to the length of items.
        /// </summary>
        public int count { get; set; }
        public StoreItems value { get; set; }
    }
}
