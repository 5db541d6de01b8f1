/*
 * HTTP stream that reads a multipart response part by part. The parser's source is built from the
 * connected client's response stream and headers. The loop passes each part, with its content type
 * and headers, to the subclass's HandleData until cancellation or a stop request.
 */
using System.Collections.Generic;
using System.Threading;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    public abstract class PollingStreamBase : HttpStreamBase
    {
        protected abstract void HandleData(ByteBuffer data, string contentType, Dictionary<string, string> headers);

        /// <summary>
        /// Parser settings handed to each parser source that CreateFrameSource builds.
        /// </summary>
        protected HttpParserSettings ChannelStatus = new HttpParserSettings();

        protected PollingStreamBase(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters)
            : base(connectionParameters, subStreamParameters)
        {
        }

        protected PollingStreamBase(ConnectionParameters connectionParameters, ArchiveSubStreamParameters subStreamParameters)
            : base(connectionParameters, subStreamParameters)
        {
        }

        protected override void _ReceiveFrames(CancellationToken token)
        {
            var parser = EntityFactory.CreateEntity<MultipartHttpPayloadParser>(Source);
            // Cancellation and stop are only checked between parts; a blocked ReadFrame sees only
            // the token.
            while (!token.IsCancellationRequested && !StopRequested)
            {
                var data = parser.ReadFrame(token);
                HandleData(data, parser.ContentType, parser.Headers);
            }
        }

        protected override ParserParametersBase CreateFrameSource()
        {
            // Requires a connected Client, since it reads the client's response stream and
            // headers.
            return new SerializableParserParameters(Client.ResponseStream, Client.ResponseHeaders, ChannelStatus);
        }
    }
}
