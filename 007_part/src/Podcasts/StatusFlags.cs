namespace Podcasts
{
    /// <summary>
    /// Status bits of podcasts and episodes, as the engine's IsEpisode* queries name them, with the
    /// rules of PodcastStatus in PodcastsModule (HasAllFlags, ChangeFlags).
    /// </summary>
    public static class StatusFlags
    {
        public const int New = 1;
        public const int Queued = 2;
        public const int Downloading = 4;
        public const int Downloaded = 8;
        public const int Failed = 16;
        public const int Played = 32;
        public const int Deleted = 64;
        public const int Video = 128;
        public const int Audio = 256;

        /// <summary>
        /// True only when every bit in flags is set; a flags value of 0 is always true.
        /// </summary>
        public static bool HasAllFlags(int status, int flags)
        {
            return (status & flags) == flags;
        }

        /// <summary>
        /// Added flags are applied before removed flags, so a flag in both sets ends up cleared.
        /// </summary>
        public static int ChangeFlags(int status, int addFlags, int removeFlags)
        {
            return (status | addFlags) & ~removeFlags;
        }

        /// <summary>
        /// The word shown for a status; media-type bits are not a state and are left out.
        /// </summary>
        public static string ToText(int status)
        {
            if (HasAllFlags(status, Downloading)) return "Downloading";
            if (HasAllFlags(status, Queued)) return "Queued";
            if (HasAllFlags(status, Failed)) return "Failed";
            if (HasAllFlags(status, Deleted)) return "Deleted";
            if (HasAllFlags(status, Played)) return "Played";
            if (HasAllFlags(status, Downloaded)) return "Downloaded";
            if (HasAllFlags(status, New)) return "New";
            return "";
        }
    }
}
