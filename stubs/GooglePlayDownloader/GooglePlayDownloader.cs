// Stand-in for the Google Play APK-expansion (OBB) downloader plugin. The game runs off Android
// here: there is no external storage, no expansion file, and nothing to fetch.
public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid() { return false; }

    // null: no external storage.
    public static string GetExpansionFilePath() { return null; }

    // null: the main OBB is not there.
    public static string GetMainOBBPath(string expansionFilePath) { return null; }

    // Off Android there is no download to start.
    public static void FetchOBB() { }
}
