/*
 * Builds FrameDecodingServer instances that all share the FrameDecodingService given to the
 * factory. CreateServer requires a raw frames source, uses SharedMemoryBuffersFactory, and pairs
 * the server with an EmbeddedDecodingServer that holds the cross-process mutex.
 * CreateDefaultServer uses SharedMemoryFactory with no raw frames source and no embedded server.
 */
using System;
using BufferContracts;
using Contracts;

namespace FrameDecoding
{
	internal class FrameDecodingServerFactory : IChannelService, IDecodingFactory
	{
		private readonly FrameDecodingService frameDecodingService;

		public FrameDecodingServerFactory(FrameDecodingService frameDecodingService)
		{
			if(frameDecodingService == null)
			{
				throw new ArgumentNullException("frameDecodingService");
			}

			this.frameDecodingService = frameDecodingService;
		}

		public IServer CreateServer(IRawFramesProviderSource rawFramesProviderSource)
		{
			if(rawFramesProviderSource == null)
			{
				throw new ArgumentNullException("rawFramesProviderSource");
			}

			EmbeddedDecodingServer embeddedServer = new EmbeddedDecodingServer();
			SharedMemoryBuffersFactory buffersFactory = new SharedMemoryBuffersFactory();
			FrameDecodingServer server = new FrameDecodingServer(frameDecodingService, buffersFactory, rawFramesProviderSource);
			// Ties the mutex holder's lifetime to the server: disposing the server raises
			// Disposed, which releases the embedded mutex.
			server.Disposed += (sender, args) => embeddedServer.Dispose();
			return server;
		}

		public IServer CreateDefaultServer()
		{
			SharedMemoryFactory sharedMemoryFactory = new SharedMemoryFactory();
			return new FrameDecodingServer(frameDecodingService, sharedMemoryFactory, null);
		}
	}
}
