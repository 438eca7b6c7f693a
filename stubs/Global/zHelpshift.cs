// Stand-in for the support-desk SDK (zHelpshift): keeps each screen it was asked to show, for a caller to read.
using System.Collections.Generic;

public static class zHelpshift
{
    /// <summary>The screens shown so far ("FAQ", "Conversation"), oldest first.</summary>
    public static readonly List<string> shown = new List<string>();

    public static void ShowFAQ() { shown.Add("FAQ"); }

    public static void ShowConversation() { shown.Add("Conversation"); }
}
