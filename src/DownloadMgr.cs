using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Knows where downloaded song content lives and fetches the preview snippets of songs. Snippets of
/// a song go to persistentDataPath/Songs/&lt;song id&gt;/snip-&lt;n&gt;.v&lt;SnippetVersion&gt;.
/// </summary>
public class DownloadMgr : SubSystem<DownloadMgr>
{
	public delegate void SnippetsFetchedEvent(Song song, bool succeeded);

	public const int SnippetVersion = 1;

	/// <summary>
	/// The songs of the library as last synced with the server, in a new list. Songs the player
	/// disabled are left out, so no download takes their content again.
	/// </summary>
	public List<Song> FetchPreviouslyDownloadedSongs()
	{
		return SubSystem<LibraryMgr>.Instance.VisibleSongs.FindAll(song => !song.IsDisabled);
	}

	/// <summary>
	/// Makes the folder of a song's downloads if needed and returns its path, ending in a slash.
	/// </summary>
	public string CreateSongDict(int recordId)
	{
		string path = Application.persistentDataPath + "/Songs/" + recordId + "/";
		Directory.CreateDirectory(path);
		return path;
	}

	public string CreateSnippetVersionPath(string path)
	{
		return path + ".v" + SnippetVersion;
	}

	/// <summary>
	/// Downloads the snippets of the song from firstSnippet on, skipping those already on disk
	/// unless overwrite is set, trying each up to attempts times.
	/// </summary>
	public IEnumerator FetchAllSnippets(Song song, bool overwrite, SnippetsFetchedEvent onFinished, int firstSnippet, bool lowPriority, int attempts)
	{
		bool succeeded = true;
		string songDir = CreateSongDict(song.RecordId);
		Snippet[] snippets = song.snippets;

		for (int index = Mathf.Max(0, firstSnippet); index < snippets.Length; index++)
		{
			Snippet snippet = snippets[index];
			if (snippet == null || string.IsNullOrEmpty(snippet.url))
			{
				continue;
			}

			string path = CreateSnippetVersionPath(songDir + "snip-" + index);
			if (!overwrite && DPath.FileExists(path))
			{
				continue;
			}

			bool fetched = false;
			for (int attempt = 0; attempt < Mathf.Max(1, attempts) && !fetched; attempt++)
			{
				WWW www = new WWW(snippet.url);
				www.threadPriority = lowPriority ? ThreadPriority.Low : ThreadPriority.High;
				yield return www;

				if (www.error == null && www.bytes != null && www.bytes.Length > 0)
				{
					File.WriteAllBytes(path, www.bytes);
					fetched = true;
				}
				www.Dispose();
			}

			succeeded &= fetched;
		}

		if (onFinished != null)
		{
			onFinished(song, succeeded);
		}
	}
}
