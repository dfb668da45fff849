/*
 * Holds the same release fields in two shapes: one with lower snake_case names plus an id, and one
 * with PascalCase names and no id, covering version, short version, mandatory flag and download
 * URL.
 */
namespace Egg.Forms.Shared.DataModels
{
    // https://docs.microsoft.com/en-us/appcenter/api-docs/#distribute
    // ReSharper disable once InconsistentNaming
    public class AppCenterReleaseInfoDto
    {
        public int id { get; set; }
        public string version { get; set; }
        public string short_version { get; set; }
        public bool mandatory_update { get; set; }
        public string download_url { get; set; }
    }
    
    // ReSharper disable once ClassNeverInstantiated.Global
    public class AppUpdateInfoDto
    {
        public string Version { get; set; }
        public string ShortVersion { get; set; }
        public bool MandatoryUpdate { get; set; }
        public string DownloadUrl { get; set; }
    }
}
