/*
 * Turns a parsed background-effect entry into a runtime event by splitting its name at '=' into a
 * command and an argument. Known commands, compared case-insensitively, set the event type, and
 * the argument goes through Localize.GetText to fill TextMsg. Any other name keeps the type
 * General.
 */
using UnityEngine;

public class BackgroundEvent : EventBase
{
    public enum EventType
    {
        General,
        Text,
        TextClear,
        AnnoncerCue,
        TutorialLifebar,
    };

    public string Name;
    public EventType Type;
    public string TextMsg;

    public BackgroundEvent(BackgroundEffectData data) : base(data)
    {
        Name = data.Name;
        Type = EventType.General;

        // Example: "msg=intro" splits into "msg" and "intro"; a name with more '=' signs uses only
        // the second part as the argument.
        string[] nameParts = Name.Split('=');
        if (nameParts.Length > 0)
        {
            if (string.Compare(nameParts[0], "msg", true) == 0)
            {
                // A bare "msg" with no argument keeps the type General and leaves TextMsg null.
                // The other commands fall back to an empty string instead.
                if (nameParts.Length > 1)
                {
                    Type = EventType.Text;
                    if (nameParts[1] != null)
                    {
                        TextMsg = Localize.GetText(nameParts[1]);
                    } else {
                        TextMsg = string.Empty;
                    }
                }
            } else if (string.Compare(nameParts[0], "msg_clr", true) == 0) {
                Type = EventType.TextClear;
                TextMsg = string.Empty;
            } else if (string.Compare(nameParts[0], "announcer_cue", true) == 0) {
                Type = EventType.AnnoncerCue;
                if (nameParts.Length > 1 && nameParts[1] != null)
                {
                    TextMsg = Localize.GetText(nameParts[1]);
                } else {
                    TextMsg = string.Empty;
                }
            } else if (string.Compare(nameParts[0], "lifebar_enable", true) == 0) {
                Type = EventType.TutorialLifebar;
                if (nameParts.Length > 1 && nameParts[1] != null)
                {
                    TextMsg = Localize.GetText(nameParts[1]);
                } else {
                    TextMsg = string.Empty;
                }
            }
        }
    }
}
