// Stand-in for the credits SDK's Credit (namespace zCrazyKitchenCredits): items granted to the player, with the
// message shown for them and where they came from.
namespace zCrazyKitchenCredits
{
    public class Credit
    {
        public Credit(string item, int quantity, string message, string source)
        {
            this.item = item;
            this.quantity = quantity;
            this.message = message;
            this.source = source;
        }

        public string item { get; }
        public int quantity { get; }
        public string message { get; }
        public string source { get; }
    }
}
