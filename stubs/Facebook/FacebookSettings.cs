// Stand-in for the Facebook SDK's settings (Facebook.Unity.FacebookSettings): the app ids and the selected one.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class FacebookSettings
    {
        public static int SelectedAppIndex { get; set; }
        public static List<string> AppIds { get; set; } = new List<string> { "0" };
    }
}
