// Stand-in for the auto-tagger's cover look-up (an online cover service in the original
// program): maps an album's Amazon id to an image in a local covers folder ("<id>.png" or
// ".jpg"; stubs/Covers is copied beside the program), or "" when there is none. The answer is
// handed to the callback on the synchronization context of the thread that made the service (the
// UI thread), or directly when that thread had none.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AutoTag;

namespace MusicServices
{
    public sealed class CoverService : IAutoTagger
    {
        private readonly string coversFolder;
        private readonly SynchronizationContext context;

        public CoverService(string coversFolder)
        {
            this.coversFolder = coversFolder;
            context = SynchronizationContext.Current;
        }

        public static string DefaultFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Covers"); }
        }

        public void GetCoverAsynchronously(string amazonId, CoverResultDelegate coverResult)
        {
            Task.Run(() =>
            {
                string cover = String.Empty;
                if (!String.IsNullOrEmpty(amazonId))
                    foreach (string extension in new string[] { ".png", ".jpg" })
                        if (File.Exists(Path.Combine(coversFolder, amazonId + extension)))
                            cover = Path.Combine(coversFolder, amazonId + extension);
                if (context != null)
                    context.Post(state => coverResult(cover), null);
                else
                    coverResult(cover);
            });
        }
    }
}
