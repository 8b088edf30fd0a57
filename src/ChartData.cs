/*
 * Builds an in-memory chart from XML by recursive descent over one shared DbXmlReader. ChartData
 * walks the NoteChart element and, for each known opening tag, hands the reader to the matching
 * data class, whose constructor reads elements until its own closing tag. Notes split into tap,
 * hold and multi-tap records that share NoteData's field parsing. Events split into tempo, freeze,
 * quantization offset, tick rate, background and label records that share a Beat. Numbers are
 * parsed with the invariant culture so decimal points read the same on any locale, and the
 * comparers order records by beat with nulls first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

/// <summary>
/// One point of a note's path: a beat offset, a position, left and right coordinate pairs and a
/// size. Size is 1 unless the XML sets it.
/// </summary>
public class NodeData
{
    public float BeatOffset;
    public float X, Y;
    public float LeftX, LeftY;
    public float RightX, RightY;
    public float Size = 1;
    public NoteEvent.InterpolationMethod Interpolation = NoteEvent.InterpolationMethod.Linear;

    //constructors
    public NodeData(float beatOffset, float x, float y, float size)
    {
        BeatOffset = beatOffset;
        X = x;
        Y = y;
        Size = size;
    }

    //parse from xml
    public NodeData(DbXmlReader reader)
	{
		while (reader.Read("Node"))
		{
			if (reader.tagName == "BeatOffset" && reader.isOpeningTag)
            {
                BeatOffset = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            } else if (reader.tagName == "X" && reader.isOpeningTag)
            {
                X = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            } else if (reader.tagName == "Y" && reader.isOpeningTag)
            {
                Y = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            } else if (reader.tagName == "Size" && reader.isOpeningTag)
            {
                Size = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            } else if (reader.tagName == "LeftX" && reader.isOpeningTag)
            {
                LeftX = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            }
            else if (reader.tagName == "LeftY" && reader.isOpeningTag)
            {
                LeftY = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            }
            else if (reader.tagName == "RightX" && reader.isOpeningTag)
            {
                RightX = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            }
            else if (reader.tagName == "RightY" && reader.isOpeningTag)
            {
                RightY = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            }
            else if (reader.tagName == "Interpolation" && reader.isOpeningTag)
            {
            }
        }
    }
};

/// <summary>
/// Orders nodes by ascending BeatOffset with null before any node. Equal offsets return 0, and
/// List.Sort is not stable, so such nodes may change order.
/// </summary>
public class NodeDataComparer : IComparer<NodeData>
{
    public int Compare(NodeData x, NodeData y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            } else {
                return -1;
            }
        }

        if (y == null)
        {
            return 1;
        }

        if (x.BeatOffset > y.BeatOffset)
        {
            return 1;
        } else if (x.BeatOffset < y.BeatOffset) {
            return -1;
        }

        return 0;
    }

}

/// <summary>
/// A note's path: a start delay and the nodes in file order; nothing here sorts them.
/// </summary>
public class PathData
{
    public float Delay;
    public List<NodeData> Nodes = new List<NodeData>();

    public PathData(DbXmlReader reader)
	{
		while (reader.Read("Path"))
		{
			// NodeData reads the element through its closing tag, so this loop resumes at the
			// Node's next sibling.
			if (reader.tagName == "Node" && reader.isOpeningTag)
            {
                NodeData node = new NodeData(reader);
                Nodes.Add(node);
            } else if (reader.tagName == "Delay") 
            {
                if (reader.isOpeningTag) 
                {
                    Delay = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
                }
            }
        }
    }
};

/// <summary>
/// Fields shared by every note kind. Quant is nullable, so a note with no Quantization element
/// stays null, which differs from an unknown name parsing to OtherNote.
/// </summary>
public class NoteData
{
    public float Beat;
    public float X, Y;
    public float Size = 1;
    public Note.EQuantization? Quant;
    public PathData Path;
    public NoteEvent.InterpolationMethod Interpolation;

    /// <summary>
    /// Subclass constructors start from this empty state and feed each element to ReadXml.
    /// </summary>
    public NoteData()
    {
    }

	/// <summary>
	/// Handles only the element the reader currently sits on. Subclasses call it once per element
	/// in their own read loop, then check their own tags. Unmatched tags are ignored.
	/// </summary>
	protected void ReadXml(DbXmlReader reader)
	{
        if (reader.tagName == "Beat" && reader.isOpeningTag)
        {
            Beat = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
        } else if (reader.tagName == "X" && reader.isOpeningTag) {
            X = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
		} else if (reader.tagName == "Y" && reader.isOpeningTag) {
            Y = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
        } else if (reader.tagName == "Size" && reader.isOpeningTag) {
            Size = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
        } else if (reader.tagName == "Quantization" && reader.isOpeningTag) {
            Quant = ParseQuantization(reader.content);
        } else if (reader.tagName == "Interpolation" && reader.isOpeningTag) {
            // Enum.Parse is case-sensitive here and throws on an unknown name, which ends the
            // chart parse.
            Interpolation = (NoteEvent.InterpolationMethod)System.Enum.Parse(typeof(NoteEvent.InterpolationMethod), reader.content);
            if (Interpolation == NoteEvent.InterpolationMethod.None){
                Debug.LogWarning("Set interpolation to " + Interpolation + " for " + reader.content);
            }
        } else if (reader.tagName == "Path" && reader.isOpeningTag) {
            // Only the first Path is kept. A later one is read through to its closing tag.
            // Otherwise the X and Y tags of its Node children would reach the branches above and
            // overwrite the note's own position.
            if(Path == null){
                Path = new PathData(reader);
            } else {
                //Skip this because path already exists
                while(reader.Read("Path")) {}
            }
        }
	}

    /// <summary>
    /// Matches exact, case-sensitive names, and any other text yields OtherNote. Example: "Eighth"
    /// gives EighthNote, while "eighth" or "Thirtysecond" gives OtherNote.
    /// </summary>
    protected Note.EQuantization ParseQuantization(string contents)
    {
        Note.EQuantization quant = Note.EQuantization.OtherNote;

        switch (contents)
        {
            case ("Half"):
                quant = Note.EQuantization.HalfNote;
                break;

            case ("Quarter"):
                quant = Note.EQuantization.QuarterNote;
                break;

            case ("Eighth"):
                quant = Note.EQuantization.EighthNote;
                break;

            case ("Sixteenth"):
                quant = Note.EQuantization.SixteenthNote;
                break;

            case ("Twelfth"):
                quant = Note.EQuantization.TwelfthNote;
                break;
        }

        return quant;
    }
}


/// <summary>
/// Same null-first ascending order as NodeDataComparer, keyed on Beat.
/// </summary>
public class NoteDataComparer : IComparer<NoteData>
{
    public int Compare(NoteData x, NoteData y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        if (y == null)
        {
            return 1;
        }

        if (x.Beat > y.Beat)
        {
            return 1;
        }
        else if (x.Beat < y.Beat)
        {
            return -1;
        }

        return 0;
    }
}

/// <summary>
/// Tap note with only the shared fields, read until the closing TapNote tag.
/// </summary>
public class TapNoteData : NoteData
{
    public TapNoteData(DbXmlReader reader)
    {
		while (reader.Read("TapNote"))
		{
            ReadXml(reader);
        }
    }
}

/// <summary>
/// Hold note. SampleQuant stays OtherNote when the ComboTickRate element is missing or its text is
/// not a known name.
/// </summary>
public class HoldNoteData : NoteData
{
    public float BeatDuration;
    public Note.EQuantization SampleQuant = Note.EQuantization.OtherNote;

    public HoldNoteData(DbXmlReader reader)
    {
		while (reader.Read("HoldNote"))
		{
			// Shared tags go through ReadXml first. ReadXml never matches EndBeatOffset or
			// ComboTickRate, so no tag is handled twice.
			ReadXml(reader);
            if (reader.tagName == "EndBeatOffset" && reader.isOpeningTag)
            {
                BeatDuration = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            } else if (reader.tagName == "ComboTickRate" ) {
                if(reader.isOpeningTag) {
                    SampleQuant = ParseQuantization(reader.content);
                }
            }
        }
    }
}

/// <summary>
/// Orders taps by BeatOffset with nulls first, the same way as the other comparers.
/// </summary>
public class TapDataComparer : IComparer<TapData>
{
    public int Compare(TapData x, TapData y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        if (y == null)
        {
            return 1;
        }

        if (x.BeatOffset > y.BeatOffset)
        {
            return 1;
        }
        else if (x.BeatOffset < y.BeatOffset)
        {
            return -1;
        }

        return 0;
    }
}

/// <summary>
/// One tap of a multi-tap note; Quant is null when its Tap element has no Quantization child.
/// </summary>
public class TapData
{
    public float BeatOffset;
    public Note.EQuantization? Quant;

    public TapData(float beatOffset, Note.EQuantization? quant)
    {
        BeatOffset = beatOffset;
        Quant = quant;
    }
}

/// <summary>
/// Note made of several taps read from a nested Taps element. Taps keeps file order, and several
/// Taps elements add to the same list.
/// </summary>
public class MultiTapNoteData : NoteData
{
    public List<TapData> Taps = new List<TapData>();

    public MultiTapNoteData(DbXmlReader reader)
    {
        while (reader.Read("MultiTapNote"))
        {
            ReadXml(reader);
            if (reader.tagName == "Taps" && reader.isOpeningTag)
            {
                while (reader.Read("Taps"))
                {
                    if (reader.tagName == "Tap" && reader.isOpeningTag)
                    {
                        // The defaults are reset for each Tap, so a Tap without BeatOffset gets 0
                        // rather than the previous tap's offset.
                        float beatOffset = 0f;
                        Note.EQuantization? quant = null;
                        while (reader.Read("Tap"))
                        {
                            if (reader.tagName == "BeatOffset" && reader.isOpeningTag)
                            {
                                beatOffset = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
                            } else if (reader.tagName == "Quantization" && reader.isOpeningTag) {
                                quant = ParseQuantization(reader.content);
                            }
                        }
                        TapData tap = new TapData(beatOffset, quant);
                        Taps.Add(tap);
                    }
                }
            }
        }
    }
}

/// <summary>
/// Base of every chart event. Beat is the only shared field and is the key EventDataComparer sorts
/// on.
/// </summary>
public class EventData
{
    public float Beat;
}

/// <summary>
/// Orders events by Beat with nulls first; events on the same beat compare equal whatever their
/// kind.
/// </summary>
public class EventDataComparer : IComparer<EventData>
{
    public int Compare(EventData x, EventData y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        if (y == null)
        {
            return 1;
        }

        if (x.Beat > y.Beat)
        {
            return 1;
        }
        else if (x.Beat < y.Beat)
        {
            return -1;
        }

        return 0;
    }
}

/// <summary>
/// Tempo change read from a BeatMarker element; BPM stays 0 when there is no BPM child.
/// </summary>
public class BPMChangeData : EventData
{
    public float BPM;

    public BPMChangeData(DbXmlReader reader)
    {
        while (reader.Read("BeatMarker"))
        {
            if (reader.tagName == "Beat" && reader.isOpeningTag)
            {
                Beat = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            } else if (reader.tagName == "BPM") {
                if (reader.isOpeningTag) {
                    BPM = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
                }
            }
        }
    }
}

/// <summary>
/// Freeze read from a FreezeMarker element, with its length taken from the EndBeatOffset child.
/// </summary>
public class FreezeEventData : EventData
{
    public float BeatDuration;

    public FreezeEventData(DbXmlReader reader)
    {
        while (reader.Read("FreezeMarker"))
        {
            if (reader.tagName == "Beat" && reader.isOpeningTag)
            {
                Beat = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            } else if (reader.tagName == "EndBeatOffset" && reader.isOpeningTag) {
                BeatDuration = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            }
        }
    }
}

/// <summary>
/// Offset read from a ColorOffset element; Beat and Offset stay 0 when their children are missing.
/// </summary>
public class QuantizationOffsetData : EventData
{
    public float Offset;

    public QuantizationOffsetData(DbXmlReader reader)
    {
        while (reader.Read("ColorOffset"))
        {
            if (reader.tagName == "Beat" && reader.isOpeningTag)
            {
                Beat = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            } else if (reader.tagName == "Offset" && reader.isOpeningTag) {
                Offset = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            }
        }
    }
}

/// <summary>
/// Rate stays 1 when the ComboTickGlobalRate element has no Rate child.
/// </summary>
public class TickRateData : EventData
{
    public float Rate = 1;

    public TickRateData(DbXmlReader reader)
    {
        while (reader.Read("ComboTickGlobalRate"))
        {
            if (reader.tagName == "Beat" && reader.isOpeningTag)
            {
                Beat = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            } else if (reader.tagName == "Rate" && reader.isOpeningTag) {
                Rate = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            }
        }
    }
}

/// <summary>
/// Name stays "random" when neither a Name nor a Text child appears. When both appear, the later
/// one in the element wins.
/// </summary>
public class BackgroundEffectData : EventData
{
    public string Name = "random";

    public BackgroundEffectData(DbXmlReader reader)
    {
        // A null reader keeps the defaults and reads nothing. UserLabelData passes null here so it
        // can parse its own UserLabel element instead.
        if (reader == null)
        {
            return;
        }

        while (reader.Read("BackgroundEffect"))
        {
            if (reader.tagName == "Beat" && reader.isOpeningTag)
            {
                Beat = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            } else if (reader.tagName == "Name" && reader.isOpeningTag) {
                Name = new string(reader.content.ToCharArray());
            } else if (reader.tagName == "Text" && reader.isOpeningTag) {
                Name = new string(reader.content.ToCharArray());
            }
        }
    }
}

/// <summary>
/// Label stored as a background-effect record whose Name is its Text child. Name is reset to empty,
/// so a label without text has an empty name instead of "random".
/// </summary>
public class UserLabelData : BackgroundEffectData
{
    public UserLabelData(DbXmlReader reader) : base(null)
    {
        Name = string.Empty;
        while (reader.Read("UserLabel"))
        {
            if (reader.tagName == "Beat" && reader.isOpeningTag)
            {
                Beat = Convert.ToSingle(reader.content, CultureInfo.InvariantCulture);
            } else if (reader.tagName == "Text" && reader.isOpeningTag) {
                Name = new string(reader.content.ToCharArray());
            }
        }
    }
}

/// <summary>
/// Root of a parsed chart. Notes and Events keep the order of the file, and nothing here sorts
/// them.
/// </summary>
public class ChartData
{
    public List<NoteData> Notes = new List<NoteData>();
    public List<EventData> Events = new List<EventData>();

    public ChartData(DbXmlReader reader)
    {
        while (reader.Read("NoteChart"))
        {
            // Notes and Events sections may come in either order and more than once; each one adds
            // to the same lists.
            if (reader.tagName == "Notes" && reader.isOpeningTag)
            {
                while (reader.Read("Notes"))
                {
                    // Each note class reads its element through the closing tag. Elements of other
                    // kinds are stepped through and ignored tag by tag.
                    if (reader.tagName == "TapNote" && reader.isOpeningTag)
                    {
                        TapNoteData tapNote = new TapNoteData(reader);
                        Notes.Add(tapNote);
                    } else if (reader.tagName == "HoldNote" && reader.isOpeningTag) {
                        HoldNoteData holdNote = new HoldNoteData(reader);
                        Notes.Add(holdNote);
                    } else if (reader.tagName == "MultiTapNote" && reader.isOpeningTag) {
                        MultiTapNoteData multiTapNote = new MultiTapNoteData(reader);
                        Notes.Add(multiTapNote);
                    }
                }
            } else if (reader.tagName == "Events" && reader.isOpeningTag) {
                while (reader.Read("Events"))
                {
                    // All event kinds share one list, so code that reads Events tells them apart
                    // by runtime type.
                    if (reader.tagName == "BeatMarker" && reader.isOpeningTag)
                    {
                        BPMChangeData bpmChange = new BPMChangeData(reader);
                        Events.Add(bpmChange);
                    } else if (reader.tagName == "FreezeMarker" && reader.isOpeningTag) {
                        FreezeEventData freeze = new FreezeEventData(reader);
                        Events.Add(freeze);
                    } else if (reader.tagName == "ColorOffset" && reader.isOpeningTag) {
                        QuantizationOffsetData quantOffset = new QuantizationOffsetData(reader);
                        Events.Add(quantOffset);
                    } else if (reader.tagName == "ComboTickGlobalRate" && reader.isOpeningTag) {
                        TickRateData tickRate = new TickRateData(reader);
                        Events.Add(tickRate);
                    } else if (reader.tagName == "BackgroundEffect" && reader.isOpeningTag) {
                        BackgroundEffectData backgroundEffect = new BackgroundEffectData(reader);
                        Events.Add(backgroundEffect);
                    } else if (reader.tagName == "UserLabel" && reader.isOpeningTag) {
                        UserLabelData userLabel = new UserLabelData(reader);
                        Events.Add(userLabel);
                    }
                }
            }
        }
    }
}
