/*
 * Declares the callback signatures for network replies, queue download results and video
 * conversion state changes.
 */
using Simple;

namespace Bus.Tools
{
    public delegate void NetRepliedEventHandler(NetRepliedEventArgs e);
    public delegate void QueueDownloadEventHandler(QueueDownloadedEventArgs args);
    public delegate void VideoConvertStateChangedEventHandler(object sender, VideoConvertStateChangedEventArgs e);
}
