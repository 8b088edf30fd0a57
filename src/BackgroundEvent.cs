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

        // Names are "key" or "key=value", with keys matched case-insensitively. Unknown keys stay
        // General with no text.
        string[] finalNname = Name.Split('=');
        if (finalNname.Length > 0)
        {
            if (string.Compare(finalNname[0], "msg", true) == 0)
            {
                // A bare "msg" with no "=value" part stays General rather than Text.
                if (finalNname.Length > 1)
                {
                    Type = EventType.Text;
                    if (finalNname[1] != null)
                    {
                        TextMsg = Localize.GetText(finalNname[1]);
                    } else {
                        TextMsg = string.Empty;
                    }
                }
            } else if (string.Compare(finalNname[0], "msg_clr", true) == 0) {
                Type = EventType.TextClear;
                TextMsg = string.Empty;
            } else if (string.Compare(finalNname[0], "announcer_cue", true) == 0) {
                Type = EventType.AnnoncerCue;
                if (finalNname.Length > 1 && finalNname[1] != null)
                {
                    TextMsg = Localize.GetText(finalNname[1]);
                } else {
                    TextMsg = string.Empty;
                }
            } else if (string.Compare(finalNname[0], "lifebar_enable", true) == 0) {
                Type = EventType.TutorialLifebar;
                if (finalNname.Length > 1 && finalNname[1] != null)
                {
                    TextMsg = Localize.GetText(finalNname[1]);
                } else {
                    TextMsg = string.Empty;
                }
            }
        }
    }
}
