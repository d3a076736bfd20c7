/*
 * Holds string tags for three kinds of download task.
 */
namespace DLC.Downloader
{
    public sealed class DownloaderTaskType
    {
        public static string JSON = "JSON";
        public static string Cover = "COVER";
        public static string SetArchive = "ARCHIVE";
    }
}
