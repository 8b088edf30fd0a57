using System;
using System.Net;

/// <summary>
/// Forward-only reader of the element tags in a server answer or a chart file. Each Read moves to the
/// next opening or closing tag; a leaf element's text is the content of both its tags, and "" elsewhere.
/// Attributes, declarations and comments are skipped; a self-closing tag reads as an opening tag
/// followed by its closing tag.
/// </summary>
public class DbXmlReader
{
	#region fields
	public string tagName = string.Empty;
	public bool isOpeningTag = false;
	public string content = string.Empty;

	private readonly string _text;
	private int _position = 0;
	private string _pendingClosingTag = null;
	private string _lastOpenedLeaf = null;
	#endregion

	#region constructor/destructor
	public DbXmlReader(string text)
	{
		// A null text reads as empty, so the first Read returns false.
		_text = text ?? string.Empty;
	}
	#endregion

	#region instance methods
	public bool Read()
	{
		// The closing half of a self-closing tag comes out before any further scanning.
		if (_pendingClosingTag != null)
		{
			SetTag(_pendingClosingTag, false, string.Empty);
			_pendingClosingTag = null;
			return true;
		}

		while (true)
		{
			int start = _text.IndexOf('<', _position);
			if (start < 0)
			{
				_position = _text.Length;
				SetTag(string.Empty, false, string.Empty);
				return false;
			}

			// Comments are tested before "<!" so that a '>' inside a comment does not end it
			// early.
			if (string.CompareOrdinal(_text, start, "<!--", 0, 4) == 0)
			{
				_position = Skip(start, "-->");
				continue;
			}
			if (string.CompareOrdinal(_text, start, "<?", 0, 2) == 0)
			{
				_position = Skip(start, "?>");
				continue;
			}
			if (string.CompareOrdinal(_text, start, "<!", 0, 2) == 0)
			{
				_position = Skip(start, ">");
				continue;
			}

			int end = _text.IndexOf('>', start);
			if (end < 0)
			{
				throw new FormatException("Unterminated tag at " + start);
			}

			string inner = _text.Substring(start + 1, end - start - 1).Trim();
			bool closing = inner.StartsWith("/");
			bool selfClosing = !closing && inner.EndsWith("/");
			string name = inner.Trim('/').Trim();
			// The name ends at the first whitespace, and any attributes after it are dropped.
			int space = name.IndexOfAny(new char[] { ' ', '\t', '\r', '\n' });
			if (space >= 0)
			{
				name = name.Substring(0, space);
			}
			if (name.Length == 0)
			{
				throw new FormatException("Tag without a name at " + start);
			}

			string text = _text.Substring(_position, start - _position);
			_position = end + 1;

			if (closing)
			{
				// Content is set only when this closes the leaf just opened, so "<a>x</a>" gives
				// "x" on both reads.
				SetTag(name, false, name == _lastOpenedLeaf ? Decode(text) : string.Empty);
				_lastOpenedLeaf = null;
			}
			else if (selfClosing)
			{
				SetTag(name, true, string.Empty);
				_pendingClosingTag = name;
				_lastOpenedLeaf = null;
			}
			else
			{
				// A leaf needs "</name" followed by '>' or whitespace as the next tag, so
				// "<a></ab>" is no leaf.
				bool leaf = IsClosedNext(name);
				SetTag(name, true, leaf ? Decode(LeafText()) : string.Empty);
				_lastOpenedLeaf = leaf ? name : null;
			}
			return true;
		}
	}

	public bool Read(bool skipClosingTags)
	{
		while (Read())
		{
			if (isOpeningTag || !skipClosingTags)
			{
				return true;
			}
		}
		return false;
	}

	public bool Read(string endTag)
	{
		if (!Read())
		{
			return false;
		}
		// This returns false at the end of input or on a closing endTag, so it can drive a loop
		// over one element's children.
		return isOpeningTag || tagName != endTag;
	}
	#endregion

	#region private methods
	private void SetTag(string name, bool opening, string text)
	{
		tagName = name;
		isOpeningTag = opening;
		content = text;
	}

	private int Skip(int start, string terminator)
	{
		int end = _text.IndexOf(terminator, start, StringComparison.Ordinal);
		if (end < 0)
		{
			throw new FormatException("Unterminated markup at " + start);
		}
		return end + terminator.Length;
	}

	private bool IsClosedNext(string name)
	{
		int next = _text.IndexOf('<', _position);
		if (next < 0 || string.CompareOrdinal(_text, next, "</" + name, 0, name.Length + 2) != 0)
		{
			return false;
		}
		int after = next + name.Length + 2;
		return after < _text.Length && (_text[after] == '>' || char.IsWhiteSpace(_text[after]));
	}

	private string LeafText()
	{
		// This is only called after IsClosedNext found a '<' ahead, so IndexOf never returns -1
		// here.
		return _text.Substring(_position, _text.IndexOf('<', _position) - _position);
	}

	private static string Decode(string text)
	{
		return text.IndexOf('&') < 0 ? text : WebUtility.HtmlDecode(text);
	}
	#endregion
}
