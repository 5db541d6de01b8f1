/*
 * Holds the server state value and a saveable snapshot object, and persists the snapshot to a file
 * through the serialization helper. Callers bracket work on the snapshot with BeginAccess and
 * EndAccess, which hold the snapshot's monitor; an access of kind 1 marks it dirty and restarts
 * the change timer. SaveIfDue writes only when the snapshot is dirty and the time helper agrees,
 * while SaveState writes every time it is called. LoadState replaces the snapshot from the file
 * and, in server state 3, drops channel entries whose configuration is gone. syncRoot guards the
 * state, dirty flag, timer and file access.
 */
using System;
using System.Threading;
using AppServices;
using aXDAXIdGllOaXcuGlAAu;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.Util;

namespace App.Client
{
  class ServerStateManager: AppServices.ManagedServiceBase, Abstractions.IServerHost
  {
    private readonly object syncRoot = new object();
    private Gardalor.ClientServer.ServerStateSaveable savedState;
    private Gardalor.ServerStates serverState;
    private bool isDirty;
    /// <summary>
    /// Environment.TickCount value of the last recorded change; SaveIfDue passes it by reference to
    /// the time helper, so that helper may change it.
    /// </summary>
    private int lastChangeTicks;
    /// <summary>
    /// Set by BeginAccess and read by EndAccess to decide whether the access counts as a change.
    /// </summary>
    private Gardalor.ServerStateAccess currentAccess;
    private readonly Gardalor.Config.IChannelsConfigReader channelsConfigReader;
    private readonly aXDAXIdGllOaXcuGlAAu.ServerConfigProvider serverConfigProvider;

    public override Gardalor.ClientServer.ServerStateSaveable GetSavedState() {
      return savedState;
    }

    void SetSavedState(Gardalor.ClientServer.ServerStateSaveable state) {
      savedState = state;
    }

    public override Gardalor.ServerStates GetServerState() {
      lock (syncRoot) {
        return serverState;
      }
    }

    public override void SetServerState(Gardalor.ServerStates state) {
      lock (syncRoot) {
        serverState = state;
        // Publishing stays inside the lock, so readers of GetServerState never see a state newer
        // than the last published one.
        serverConfigProvider.GetStatePublisher().PublishState(serverState);
      }
    }
    
    public ServerStateManager(Gardalor.Config.IChannelsConfigReader channelsConfigReader, aXDAXIdGllOaXcuGlAAu.ServerConfigProvider serverConfigProviderGetter) {
      if (channelsConfigReader == null) {
        throw new System.ArgumentNullException("channelsConfigReader");
      }
      if (serverConfigProviderGetter == null) {
        throw new System.ArgumentNullException("serverConfigProviderGetter");
      }
      this.channelsConfigReader = channelsConfigReader;
      serverConfigProvider = serverConfigProviderGetter;
      lastChangeTicks = System.Environment.TickCount;
      // Starts with an empty snapshot, so GetSavedState and the monitor in BeginAccess have an
      // object before LoadState runs or when no file exists.
      SetSavedState(new Gardalor.ClientServer.ServerStateSaveable());
    }

    public void SaveState() {
      // Takes neither lock and ignores isDirty.
      var data = Gardalor.Util.SerializationHelper.Serialize(GetSavedState());
      WriteState(data);
    }

    public override void SaveIfDue(int interval) {
      var data = (byte[])null;

      // Locks the snapshot first and syncRoot second, so a caller inside BeginAccess/EndAccess
      // holds off the save until EndAccess releases the snapshot.
      lock (GetSavedState())
      lock (syncRoot) {
        // Both conditions must hold: a change was recorded and the time helper, given
        // lastChangeTicks and the interval, returns true.
        if (isDirty == true
          && AppServices.TimeHelper.xHYMlHla6A(ref lastChangeTicks, Convert.ToDouble(interval)) == true) {

          data = Gardalor.Util.SerializationHelper.Serialize(GetSavedState());
          // The flag is cleared once the data is serialized, before the file is written.
          isDirty = false;
        }

        if (data != null) {
          // WriteState takes syncRoot again; Monitor locks are re-entrant for the same thread.
          WriteState(data);
        }
      }
    }

    public override void LoadState() {
      try {
        lock (syncRoot) {
          var filePath = AppServices.ServerPaths.fQCiPcGiKX();
          if (AppServices.FileHelper.FileExists(filePath) == true) {
            // A file that deserializes to something other than ServerStateSaveable leaves the
            // current snapshot in place.
            var loadedState = Gardalor.Util.SerializationHelper.Deserialize(AppServices.FileHelper.ReadAllBytes(filePath)) as Gardalor.ClientServer.ServerStateSaveable;
            if (loadedState != null) {
              SetSavedState(loadedState);
            }
          }

          if (GetServerState() == (Gardalor.ServerStates)3) {
            var were = new System.Collections.Generic.List<System.Tuple<System.Guid, Gardalor.ClientServer.ChannelAnalyserState>>();
            // Entries whose Guid has no channel configuration are collected first and removed
            // after the loop, so the collection is not changed while it is enumerated.
            foreach (var item in GetSavedState().ChannelsStates) {
              if (channelsConfigReader.FindChannelConfig(item.Item1) == null) {
                were.Add(item);
              }
            }
            foreach (var item in were) {
              GetSavedState().ChannelsStates.Remove(item);
            }
            if (were.Count != 0) {
              // Marks the pruned snapshot for the next SaveIfDue; nothing is written here.
              isDirty = true;
            }
          }
        }
      }
      catch (Exception ex) {
        // Load failures are logged and not rethrown, so the previous snapshot stays in use.
        AppServices.Logger.LogException(ex, "Error during loading server status.");
      }
    }

    public override void BeginAccess(Gardalor.ServerStateAccess access) {
      // Waits up to 60 seconds for the snapshot's monitor and throws if it cannot get it; the
      // monitor stays held until EndAccess.
      if ((!System.Threading.Monitor.TryEnter(GetSavedState(), 60000))) {
        throw new Gardalor.GardalorException("Failed to block ServerStateSaveable");
      }

      currentAccess = access;
    }

    public override void EndAccess() {
      lock (syncRoot) {
        // Only an access of kind 1 marks the snapshot dirty and restarts the change timer; other
        // kinds just release the monitor.
        if (currentAccess == (Gardalor.ServerStateAccess)1) {
          lastChangeTicks = System.Environment.TickCount;
          isDirty = true;
        }
      }

      // Monitor.Exit must run on the thread that called BeginAccess, since monitor ownership is
      // per thread.
      System.Threading.Monitor.Exit(GetSavedState());
    }

    public void RunWithAccess(Gardalor.ServerStateAccess access, System.Action action) {
      BeginAccess(access);

      try {
        if (action == null) {
          // A null action still releases the monitor, because the finally block calls EndAccess.
          return;
        }

        action();
      }
      finally {
        EndAccess();
      }
    }

    void WriteState(byte[] data) {
      try {
        lock (syncRoot) {
          AppServices.FileHelper.WriteAllBytes(AppServices.ServerPaths.fQCiPcGiKX(), data);
        }
      }
      catch (System.Exception ex) {
        // Write failures are logged and swallowed, so callers such as SaveIfDue do not see them.
        AppServices.Logger.LogException(ex, "Error while saving server status.");
      }
    }
  }

}
