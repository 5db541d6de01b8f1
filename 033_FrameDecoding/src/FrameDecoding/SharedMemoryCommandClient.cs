/*
 * Sends serialized commands to a decoding server through two named shared-memory buffers derived
 * from the server id, and waits for the matching response. Execute takes a global named mutex for
 * that server, so one client at a time writes a command and reads results. ExecuteCore writes the
 * request, then reads frames until one's command id equals the request id, discarding the rest.
 * Serializer, cancellation, timeout and shared-memory access errors are rethrown as
 * CommandExecutorException. The constructor opens existing buffers only, so the server must have
 * created them first.
 */
namespace FrameDecoding
{
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;

using System;
using System.Threading;

using Gardalor.Decoders.DecodingServer.ClientSide.DecodingClient.CommandExecuting;
using Gardalor.DecodingProviding;

   
   internal class SharedMemoryCommandClient: IDisposable
   {

       readonly Guid serverId;
readonly ISharedMemoryReader resultsReader;
readonly ISharedMemoryWriter commandsWriter;        

       /// <summary>
       /// timeoutMs bounds each buffer write and read, and mutexTimeoutMs is five seconds longer;
       /// for example, a 10 s timeout gives a 15000 ms mutex wait.
       /// </summary>
       readonly
       int timeoutMs,
       mutexTimeoutMs;

       
readonly CommandSerializer serializer = new CommandSerializer();

       
       public SharedMemoryCommandClient(Guid serverId, TimeSpan timeout, ISharedMemoryFactory buffersFactory)
       {
           if(buffersFactory == null)
           {
               
               throw new ArgumentNullException("buffersFactory");
           
               
           }
           
           
           this.serverId = serverId;
           timeoutMs = (int)timeout.TotalMilliseconds;
           mutexTimeoutMs = (int)(timeout + TimeSpan.FromSeconds(5)).TotalMilliseconds; 
           try
           {
               // The ids are formatted with N (32 hex digits, no hyphens), so these names must
               // match the server's exactly.
               commandsWriter = buffersFactory.OpenWriter($"Commands_{serverId:N}", SharedMemoryFileMode.OpenExisting, 8192, 1);
               resultsReader = buffersFactory.OpenReader($"CommandsResults_{serverId:N}",
               SharedMemoryFileMode.OpenExisting, 8192, 1);
           }
           catch(WaitHandleCannotBeOpenedException ex)
           {
               // A server that has not created its buffers surfaces as
               // WaitHandleCannotBeOpenedException, which is wrapped here.
               throw new CommandExecutorException("Decoding server not found", ex);
               
               
           }
       }
       
       public CommandResponse Execute(CommandRequest command)
       {
           if(command == null)
           {
               
throw new ArgumentNullException("command");
	       
          }
          		       
           
           // Every command goes through the cross-process mutex; ExecuteCore is never called
           // directly.
           return ExecuteLocked(command);
       }              
       
       public void Dispose()
       {
           // Closes only the two buffers; the mutex is opened and disposed per call in
           // ExecuteLocked.
           commandsWriter.Dispose();
           resultsReader.Dispose();
           
       }

       CommandResponse ExecuteCore(CommandRequest command)
       {
           try
           {
               
               var buffer = serializer.Serialize(command);
               
               commandsWriter.WriteBuffer(buffer,0,buffer.Length, timeoutMs, CancellationToken.None);
               
               CommandResponse r,
               results;
               
               // The loop has no count limit; it ends only on a matching response or when
               // ReadFrame or deserialization throws.
               while(true)
               {
                   
                   using(var stream = resultsReader.ReadFrame(timeoutMs, CancellationToken.None))
                   {
                       using(var accessor = stream.GetFrameData())
                       {
                           // The cast expects every frame to hold a CommandResponse; an
                           // InvalidCastException is not among the wrapped types and propagates as
                           // is.
                           r = (CommandResponse)serializer.Deserialize(NativeBufferExtensions.ToByteArray(accessor));
                           
                           // Responses whose id does not match this request are discarded.
                           if(r.GetCommandId() == command.GetRequestId())
                           {
                               results = r;
                               break;
                           }
                       }
                   
                   }
               }
               return results;	
           }
           catch(Gardalor.Decoders.DecodingServer.Common.Serializing.CommandSerializerException e)
           {
               // Only these four exception types are wrapped; any others propagate unchanged.
               throw new CommandExecutorException("Serialization error", e );
           }
           catch(OperationCanceledException e )
           {
               throw new CommandExecutorException("Operation Observa", e);
           }
           catch(TimeoutException e)
           {
               throw new CommandExecutorException("Timeout execution team", e);
           }
           catch(SharedMemoryAccessException e)
           {    
               throw new CommandExecutorException("Error when executing a command, the file was destroyed", e);

           }
       }
       
       
       
       CommandResponse ExecuteLocked(CommandRequest command)
       {
           // The Global\ prefix places the mutex in the machine-wide namespace, so clients in
           // different sessions share it.
           string name = $"Global\\CommandsMutex_{serverId:N}";
            bool createdNew;
            using(var mutex = Contracts.SystemMutexFactory.GetInstance().GetMutexProvider().OpenOrCreate(name, out createdNew))
            {
                try
                {
                    	
					// If the wait times out, the CommandExecutorException is not caught below and
					// the command is never sent.
					if(!mutex.WaitOne(mutexTimeoutMs, false))
                       throw new CommandExecutorException("Did not wait for mutex");
                       
                       
                       
                    }

                catch(AbandonedMutexException )
                {
                    
                }

       try
                {
                    return ExecuteCore(command);
                }
                finally
                {
                    // Released in finally so a failing command does not leave other clients
                    // waiting until the mutex timeout.
                    mutex.ReleaseMutex();
                }            
            }
       }

       
   }
}
