using System.IO;

/// <summary>
/// File checks on the paths of downloaded content.
/// </summary>
public static class DPath
{
	/// <summary>
	/// True when the file is there and not empty.
	/// </summary>
	public static bool FileExists(string path)
	{
		return !string.IsNullOrEmpty(path) && File.Exists(path) && new FileInfo(path).Length > 0;
	}
}
