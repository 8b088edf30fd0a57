/// <summary>
/// Gives the tap data of a chart note, or null when the note is not a tap note.
/// </summary>
public class JsonNoteConverter
{
	public static readonly JsonNoteConverter Instance = new JsonNoteConverter();

	public TapNoteData GetTapDataFromNote(NoteData note)
	{
		return note as TapNoteData;
	}
}

/// <summary>
/// Gives the extra taps of a multi-tap note, or null when the note is not a multi-tap note.
/// </summary>
public class MultiTapJsonNoteConverter
{
	public static readonly MultiTapJsonNoteConverter Instance = new MultiTapJsonNoteConverter();

	public MultiTapNoteData GetTapDataFromNote(NoteData note)
	{
		return note as MultiTapNoteData;
	}
}

/// <summary>
/// Gives the hold length and tick rate of a hold note, or null when the note is not a hold note.
/// </summary>
public class HoldJsonNoteConverter
{
	public static readonly HoldJsonNoteConverter Instance = new HoldJsonNoteConverter();

	public HoldNoteData GetHoldDataFromNote(NoteData note)
	{
		return note as HoldNoteData;
	}
}
