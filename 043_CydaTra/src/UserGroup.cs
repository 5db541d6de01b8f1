/*
 * Holds a user group's identifier, its name and its permission flags. Five of the flags are
 * nullable: new instances start them at false, and after deserialization any that are still null
 * become true. Equality compares the name and every flag but not the identifier. SetAllRights
 * turns every flag on.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CydaTra
{
    /// <summary>
    /// Группа пользователей
    /// </summary>
    public class UserGroup
    {
        /// <summary>
        /// Идентификатор группы пользователей
        /// </summary>
        public Guid Id { get { return _id; } set { _id = value; } }

        /// <summary>
        /// Имя группы пользователей
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }
        
        /// <summary>
        /// Имеет ли группа пользователей возможность внесения изменений в конфигурацию
        /// </summary>
        public bool CanConfigure { get { return _canConfigure; } set { _canConfigure = value; } }
        
        /// <summary>
        /// Имеет ли группа пользователей возможность закрывать сервер и управлять службой
        /// </summary>
        public bool CanShutdown { get { return _canShutdown; } set { _canShutdown = value; } }
        
        /// <summary>
        /// Имеет ли группа пользователей возможность переключать режим канала
        /// </summary>
        public bool CanChangeChannelMode { get { return _canChangeChannelMode; } set { _canChangeChannelMode = value; } }
        
        /// <summary>
        /// Имеет ли группа пользователей возможность управлять записью на сервере
        /// </summary>
        public bool CanManageRec { get { return _canManageRec; } set { _canManageRec = value; } }
        
        /// <summary>
        /// Имеет ли группа пользователей возможность работать в экспертном режиме
        /// </summary>
        public bool CanAccessExpertMode { get { return _canAccessExpertMode; } set { _canAccessExpertMode = value; } }
        
        /// <summary>
        /// Имеет ли группа пользователей возможность управлять ptz-камерами
        /// </summary>
        public bool? CanPTZ { get { return _canPtz; } set { _canPtz = value; } }
        
        /// <summary>
        /// Имеет ли группа пользователей возможность получать звук
        /// </summary>
        public bool? CanReceiveSound { get { return _canReceiveSound; } set { _canReceiveSound = value; } }

        /// <summary>
        /// Nullable like CanPTZ; OnDeserializedMethod decides what a null here turns into.
        /// </summary>
        public bool? CanTransmitSound { get { return _canTransmitSound; } set { _canTransmitSound = value; } }
        
        public bool? CanAccessNewCamera { get { return _canAccessNewCamera; } set { _canAccessNewCamera = value; } }
        
        public bool? CanGetTranscodedVideoFromMobileServer { get { return _canGetTranscodedVideoFromMobileServer; } set { _canGetTranscodedVideoFromMobileServer = value; } }

        /// <summary>
        /// Sets all ten permission flags to true and leaves Id and Name as they are.
        /// </summary>
        public void SetAllRights()
        {
            CanAccessExpertMode = true;
            CanAccessNewCamera = true;
            CanChangeChannelMode = true;
            CanConfigure = true;
            CanGetTranscodedVideoFromMobileServer = true;
            CanManageRec = true;
            CanPTZ = true;
            CanReceiveSound = true;
            CanShutdown = true;
            CanTransmitSound = true;
        }

        /// <summary>
        /// Returns the group name, which is null if it was never set.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }
        /// <summary>
        /// The same reference short-circuits to true, and null or a non-UserGroup gives false.
        /// Otherwise groups with different Ids are equal when the name and all flags match. A
        /// nullable flag matches only when both sides hold the same value or both are null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (base.Equals(obj)) return true;
            var ug = obj as UserGroup;
            if (ug != null)
            {
                if (_name != ug._name) return false;
		        if (_canConfigure != ug._canConfigure) return false;
                if (_canManageRec != ug._canManageRec) return false;
                if (_canShutdown != ug._canShutdown) return false;
                if (_canAccessExpertMode != ug._canAccessExpertMode) return false;
                if (_canChangeChannelMode != ug._canChangeChannelMode) return false;
                if (_canPtz != ug._canPtz) return false;
                if (_canReceiveSound != ug._canReceiveSound) return false;
                if (_canTransmitSound != ug._canTransmitSound) return false;
                if (_canAccessNewCamera != ug._canAccessNewCamera) return false;
                if (_canGetTranscodedVideoFromMobileServer != ug._canGetTranscodedVideoFromMobileServer) return false;
            }
            else return false;
            return true;
        }

        /// <summary>
        /// Runs after the serializer has filled the object. A right that is still null becomes
        /// true, so serialized data without these values grants them, while a group created in code
        /// starts without them.
        /// </summary>
        [OnDeserialized]
        void OnDeserializedMethod(StreamingContext context)
        {
            if (!_canPtz.HasValue) _canPtz = true;
            if (!_canReceiveSound.HasValue) _canReceiveSound = true;
            if (!_canTransmitSound.HasValue) _canTransmitSound = true;
            if (!_canAccessNewCamera.HasValue) _canAccessNewCamera = true;
            if (!_canGetTranscodedVideoFromMobileServer.HasValue) _canGetTranscodedVideoFromMobileServer = true;
        }

        #region Fields

        #region Identification Number

        /// <summary>
        /// Every new instance gets a fresh random Guid, which is replaced when Id is assigned.
        /// </summary>
        private Guid _id = Guid.NewGuid();

        #endregion

        private string _name;
        private bool _canConfigure;

        private bool _canShutdown;

        private bool _canChangeChannelMode;

        private bool _canManageRec;

        private bool _canAccessExpertMode;

        /// <summary>
        /// Defaults to false for groups created in code, unlike the true that deserialization gives
        /// a null value.
        /// </summary>
        private bool? _canPtz = false;

        private bool? _canReceiveSound = false;

        private bool? _canTransmitSound = false;

        private bool? _canAccessNewCamera = false;

        private bool? _canGetTranscodedVideoFromMobileServer = false;

        #endregion
    }
}
