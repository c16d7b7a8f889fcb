namespace Myapp
{
        /// <summary>
        /// The sender that a download's DownloadBytesProgress reports go out under.
        /// </summary>
        public class Message
        {
        }
}
