/*
 * Describes one app version entry as a nullable id, a parsed Version and a download path.
 */
using System;

namespace IxveTec.Models.Web
{
    public class AppNewsVersionsListItem
    {
        public string? Id { get; set; }

        public Version? Version { get; set; }

        public string? DownloadPath { get; set; }
    }
}
