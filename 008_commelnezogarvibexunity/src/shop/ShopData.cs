/*
 * Holds the scene to return to and an optional payload for it; Set fills both and returns this
 * instance for chaining.
 */
namespace com.melnezo.garvibex.unity.shop
{
    public class ShopData
    {
        public string PreviousScens { get; private set; }
        public object Obj { get; private set; }

        public ShopData()
        {

        }

        public ShopData Set(string previousScens, object obj = null)
        {
            PreviousScens = previousScens;
            Obj = obj;
            return this;
        }
    }
}
