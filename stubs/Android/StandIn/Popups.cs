// Stand-in for the windows Android shows above the app's page (dialogs, list popups): the
// phone's text screen prints the newest open one, and the phone's commands answer it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandIn
{
    internal interface IPopup
    {
        // The lines the screen prints for it.
        IEnumerable<string> Lines();

        // "choose CHOICE" (text or number shown); false when it has no such choice.
        bool Choose(string choice);

        // "date YYYY-MM-DD"; false when it is no date picker.
        bool SetDate(DateTime date);

        // Back: closes it without an answer.
        void Cancel();
    }

    internal static class Popups
    {
        static readonly List<IPopup> open = new List<IPopup>();

        internal static IPopup Top
        {
            get { lock (open) return open.LastOrDefault(); }
        }

        internal static void Open(IPopup popup)
        {
            lock (open)
                if (!open.Contains(popup))
                    open.Add(popup);
        }

        internal static void Close(IPopup popup)
        {
            lock (open)
                open.Remove(popup);
        }

        // Finds a choice by its text (case-insensitive) or its number (1-based).
        internal static int Find(IList<string> choices, string choice)
        {
            for (var i = 0; i < choices.Count; i++)
                if (string.Equals(choices[i], choice, StringComparison.OrdinalIgnoreCase))
                    return i;
            if (int.TryParse(choice, out var n) && n >= 1 && n <= choices.Count)
                return n - 1;
            return -1;
        }
    }
}
