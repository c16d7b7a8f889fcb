/*
 * Holds a snapshot of one download's progress: file name, bytes received and total bytes, with the
 * percentage and finished flag worked out from those on each read.
 */
namespace Myapp
{
        public class DownloadBytesProgress
        {
                public DownloadBytesProgress(string fileName, int bytesReceived, int totalBytes)
                {
                        Filename = fileName;
                        BytesReceived = bytesReceived;
                        TotalBytes = totalBytes;
                }

                public int TotalBytes { get; private set; }
                public int BytesReceived { get; private set; }
                /// <summary>
                /// Float division, so 512 of 2048 bytes gives 25; a TotalBytes of zero gives NaN or
                /// infinity rather than throwing.
                /// </summary>
                public float PercentComplete { get { return ((float)BytesReceived) / TotalBytes * 100; } }
                public string Filename { get; private set; }
                /// <summary>
                /// True only when the two counts are exactly equal.
                /// </summary>
                public bool IsFinished { get { return this.BytesReceived == this.TotalBytes; } }
        }
}
