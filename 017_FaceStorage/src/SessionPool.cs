/*
 * Process-wide registry that hands out one IFaceStorage per pair of id and name, sharing it
 * through reference-counted SharedSession entries. GetStorage creates or reuses the storage,
 * submits the command runners to it and acquires a reference. Release drops one reference and,
 * once the session is no longer in use, disposes the database handle, removes the entry and
 * releases the matching cache registry entry. Both public methods hold syncRoot, and the private
 * helpers rely on that lock for the sessions list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FaceStorage {

internal class SessionPool

        {

        private static SessionPool instance;

        private static readonly object instanceLock = new object();

        public static SessionPool Instance()
                {

                lock (instanceLock)
                        {

                        // The singleton is created under the lock on the first call, and every
                        // later call also takes the lock before returning the same instance.
                        return instance ?? (instance = new SessionPool());

                        }

                }

        private readonly object syncRoot = new object();

        private readonly List<SharedSession> sessions = new List<SharedSession>();

        private SessionPool()
            {
            }

        public IFaceStorage GetStorage(Guid id,string databasePath,string name,Diagnostics2.CacheOptions options,IFaceCommandRunner commandRunner,IExternalFaceCommandRunner externalCommandRunner)
        {

        lock (syncRoot)
            {

            IFaceStorage storage = GetOrCreateStorage(id,databasePath,name,options);

            // The runners are submitted again on every call, including when the storage is reused.
            storage.Submit(commandRunner,externalCommandRunner);

            SharedSession session = FindSession(id,name);

            if (session == null)
                {

                return storage;

                }

            session.Acquire();

            return storage;

            }

        }

    public void Release(Guid id,string name)
        {

        lock (syncRoot)
            {

            SharedSession session = FindSession(id,name);

            if (session == null)
                {

                return;

                }

            session.Release();

            if (session.IsInUse())
                {

                return;

                }

            session.GetOwner().Dispose();

            sessions.Remove(session);

            SessionCacheRegistry.GetInstance().Release(id,name);

            }

        }

    private IFaceStorage GetOrCreateStorage(Guid id,string databasePath,string name,Diagnostics2.CacheOptions options)
            {

            SharedSession session = FindSession(id,name);

            if (session == null)
                {

                return CreateStorage(id,databasePath,name,options);

                }

            DatabaseHandle handle = session.GetOwner();

            // A session asked for a different database path has its current storage committed and
            // disposed, then is replaced by a new one. The old session entry is removed from the
            // list.
            if (handle.GetSubtableName().Equals(databasePath))
                {

                return handle.GetResource();

                }

            handle.GetResource().Commit();

            handle.Dispose();

            // The old entry must leave the list before CreateStorage runs. Otherwise CreateStorage
            // would find it and skip registering a session for the new handle, and renewed below
            // would be the old session.
            sessions.Remove(session);

            IFaceStorage replacement = CreateStorage(id,databasePath,name,options);

            // The new session takes over the references the old one held, so their releases
            // still match.
            SharedSession renewed = FindSession(id,name);

            // Example: an old session in use three times is released three times while renewed is
            // acquired three times, so the callers' later Release calls still find a counted
            // session.
            while (session.IsInUse())
                {

                session.Release();

                renewed.Acquire();

                }

            return replacement;

            }

    private IFaceStorage CreateStorage(Guid id,string databasePath,string name,Diagnostics2.CacheOptions options)
            {

            FirebirdFaceStorage storage = new FirebirdFaceStorage(options,id);

            DatabaseHandle handle = new DatabaseHandle(databasePath,storage);

            // When an entry for this id and name already exists, the new storage is returned
            // without a session, so the pool does not track its handle.
            if (FindSession(id,name) != null)
                {

                return storage;

                }

            SharedSession session = new SharedSession(name,id,handle);

            sessions.Add(session);

            return storage;

            }

    private SharedSession FindSession(Guid id,string name)
            {

            return sessions.FirstOrDefault(holder =>
                holder.GetName() == name
                && holder.GetId() == id);

            }

        }

}
