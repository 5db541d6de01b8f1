using System;
using System.Collections.Generic;
using System.Linq;

using Gardalor.ActiveDirectory;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

using Imaging;

namespace CameraStreamsStatistics
{
    /// <summary>
    /// Represents the channels repository.
    /// </summary>
    class ChannelRepository
    {
        public event EventHandler<ChannelIdEventArgs> ChannelReassigned;

        /// <summary>
        /// Tries to get a frame source channel from the repository.
        /// Return null if repository does not contain the suitable channel.
        /// </summary>
        /// <param name="channelId">The channel id to get.</param>
        /// <param name="user">THe user to get the channel for.</param>
        /// <param name="channel">The retrieved channel.</param>
        /// <returns>Returns true if channel is retrieved sccessfully.</returns>
        public bool TryGetChannel( Guid channelId, User user, out RealTimeCameraChannel channel )
        {
            channel = null;

            // Any exception, including a null user or one thrown by a ChannelReassigned handler,
            // is logged and reported as false, so callers cannot tell "not found" from "failed".
            try
            {
                lock ( this.syncRoot )
                {
                    if ( !this.ChannelsPool.Any( x => x.ChannelId == channelId && x.User.Id == user.Id ) )
                        return false;

                    // Single throws if more than one entry matches; AddChannel refuses a second
                    // entry with the same channel id and user id, so the Any check above leaves
                    // exactly one.
                    var container = this.ChannelsPool.Single( x => x.ChannelId == channelId && x.User.Id == user.Id );

                    //Если у данного пользователя сменился пароль то у нас возможны ситуации когда у юзера в кеше записи с 
                    //новым паролем за ним прибили старые.
                    //Короче надо нагово удалить все со старым паролем(на той стороне старые каналы будут грохнуты.
                    if ( IsLoginChanged( container.User, user ) )
                    {
                        // Raised while syncRoot is held, so every ChannelReassigned handler runs
                        // inside the lock; a handler that calls back into this repository from
                        // another thread will deadlock, while a call on the same thread re-enters.
                        // The argument is the user id, although the handler parameter is named
                        // ChannelId.
                        this.OnChannelReassigned( user.Id );
                    }

                    // The cached channel is still returned after a password change; the event only
                    // asks subscribers to release channels opened with the old password.
                    channel = container.Channel;

                    return true;
                }
            }
            catch ( Exception ex )
            {
                Log.Error( ex, "Could not get a channel from the repository because of the error." +
                          $"Channelid =. {channelId}, User = {user.Name}" );
            }

            return false;
        }

        /// <summary>
        /// Добавляет канал в список связок
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="channel">Канал</param>
        public void AddChannel( User user, RealTimeCameraChannel channel )
        {
            lock ( this.syncRoot )
            {
                try
                {
                    // An existing entry for the same channel and user is kept, not replaced, so
                    // the stored User keeps the password it had when the channel was first added.
                    if ( this.ChannelsPool.Any( x => x.ChannelId == channel.ChannelId && x.User.Id == user.Id ) )
                        return;

                    this.ChannelsPool.Add( new ChannelEntry( user, channel ) );
                }
                catch ( Exception ex )
                {
                    Log.Error( ex, "Could not add a channel to the repository because of the error." +
                                  $"Channelid =. {channel.ChannelId}, User = {user.Name}" );
                }
            }
        }

        /// <summary>
        /// Does repository contain the channel?
        /// </summary>
        /// <param name="channelId">The channel id to get.</param>
        /// <returns>Reutrns tru if repository contains the channel.</returns>
        public bool IsContain( Guid channelId )
        {
            lock ( this.syncRoot )
            {
                // Matches the channel for any user; one camera channel may be pooled once per
                // user.
                return this.ChannelsPool.Any( x => x.ChannelId == channelId );
            }
        }

        /// <summary>
        /// Gets channels list.
        /// </summary>
        public IList<RealTimeCameraChannel> GetAllChannels()
        {
            lock ( this.syncRoot )
            {
                // ToList copies while the lock is held, so callers can enumerate the result while
                // other threads change the pool.
                return this.ChannelsPool.Select( pair => pair.Channel ).ToList();
            }
        }

        /// <summary>
        /// Returns a copy of list of channels.
        /// </summary>
        public List<RealTimeCameraChannel> GetChannelsById( Guid channelId )
        {
            lock ( this.syncRoot )
            {
                return this.ChannelsPool.Where( x => x.ChannelId == channelId )
                    .Select( x => x.Channel ).ToList();
            }
        }

        /// <summary>
        /// Returns a copy of userId list of channels.
        /// </summary>
        public List<RealTimeCameraChannel> GetChannelsForUser( Guid userId )
        {
            lock ( this.syncRoot )
            {
                return this.ChannelsPool.Where( x => x.User.Id == userId )
                    .Select( x => x.Channel ).ToList();
            }
        }

        /// <summary>
        /// Удаляет канал из пула.
        /// </summary>
        /// <param name="channelId">Идентификатор канала.</param>
        public void RemoveChannel( Guid channelId )
        {
            lock ( this.syncRoot )
            {
                // Matches are copied first because removing from ChannelsPool while enumerating it
                // would throw.
                var pairs = this.ChannelsPool.Where( x => x.ChannelId == channelId ).ToList();

                foreach ( var pair in pairs )
                {
                    this.ChannelsPool.Remove( pair );
                }
            }
        }

        /// <summary>
        /// Удаляет каналы видеокамер данного юзера.
        /// </summary>
        /// <param name="userId">Идентификатор пользователя.</param>
        public void RemoveChannelsForUser( Guid userId )
        {
            lock ( this.syncRoot )
            {
                var pairs = this.ChannelsPool.Where( x => x.User.Id == userId ).ToList();

                foreach ( var pair in pairs )
                {
                    this.ChannelsPool.Remove( pair );
                }
            }
        }

        #region private fields

        private readonly object syncRoot = new object();

        /// <summary>
        /// Guarded by syncRoot; every read and write of this list happens inside lock(syncRoot).
        /// </summary>
        private readonly List<ChannelEntry> ChannelsPool = new List<ChannelEntry>();

        #endregion

        #region private classes

        /// <summary>
        /// Contains user identifier and corresponding channel instance.
        /// </summary>
        internal class ChannelEntry
        {
            public readonly Guid ChannelId;

            public readonly User User;

            public readonly RealTimeCameraChannel Channel;

            public ChannelEntry( User user, RealTimeCameraChannel channel )
            {
                this.User = user;
                this.Channel = channel;
                // Read from the channel once at construction, so the entry keeps that id even if
                // the channel's id later changes.
                this.ChannelId = Channel.ChannelId;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Определяет, что у старого и нового юзера различаются пароли.
        /// Т.е. это один юзер но с разными паролями.
        /// </summary>
        /// <param name="oldUser">Старый поьзователь.</param>
        /// <param name="newUser">Новый пользователь.</param>
        /// <returns>Возвращает true если у старого и нового юзера различаются пароли.</returns>
        private static bool IsLoginChanged( User oldUser, User newUser )
        {
            // Compares the password held in the cached entry's User with the one on the caller's
            // User; two nulls count as unchanged.
            string oldPass = GetPass( oldUser );
            string newPass = GetPass( newUser );

            return oldPass != newPass;
        }

        /// <summary>
        /// Возвращает пароль из настроек пользователя.
        /// </summary>
        /// <param name="user">Пользователь.</param>
        /// <returns>Возвращает пароль.</returns>
        static string GetPass( User user )
        {
            //В зависимости от типа юзера у него записан пароль в разных ячейках
            string pass;
            // Active Directory users carry their password in DomainPassword, everyone else in
            // PassHash; any other password field on an Active Directory user is not compared.
            if ( user is Gardalor.ActiveDirectory.ActiveDirectoryUser )
            {
                pass = ( (Gardalor.ActiveDirectory.ActiveDirectoryUser)user ).DomainPassword;
            }
            else
            {
                pass = user.PassHash;
            }

            return pass;
        }

        /// <summary>
        /// Бросает событие о переназначении каналов, связанных с подключением юзера к камере.
        /// </summary>
        /// <param name="ChannelId">Идентификатор.</param>
        protected virtual void OnChannelReassigned( Guid ChannelId )
        {
            var eArgs = new ChannelIdEventArgs( ChannelId );

            this.ChannelReassigned?.Invoke( this, eArgs );
        }

        #endregion
    }
}
