using System.IO;

/// <summary>
/// File path helpers for the settings files.
/// </summary>
public static class WriteTempFileUtils
{
    public static string ExtractDirectory(string path)
    {
        return Path.GetDirectoryName(path);
    }

    // A bare file name has an empty folder, which is the working folder and is left alone.
    public static void CreateDirectory(string folder)
    {
        if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
    }
}
