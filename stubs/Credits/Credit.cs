// Stand-in for the credits SDK's Credit: an item granted to the player; the stand-in keeps nothing of it.
namespace zCrazyKitchenCredits
{
    public class Credit
    {
        public Credit(string item, int quantity, string message, string source) { }
    }
}
