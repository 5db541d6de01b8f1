/*
 * Holds the auth info, user id and face-recognition module name that
 * SubscribeOnPersonNotificationHandler sends over the channel host together with a person id.
 * Equality and hashing look only at the user id. Two keys for the same user therefore match even
 * when their auth info or module name differ.
 */
using System;
using Gardalor;

namespace SmartAssistantHandlers
{
    class PersonSubscriptionKey
    {
        private readonly AuthInfo _authInfo;
        private readonly Guid _userId;
        private readonly string _faceRecognitionModuleName;

        public PersonSubscriptionKey(AuthInfo authInfo, Guid userId, string faceRecognitionModuleName)
        {
            _authInfo = authInfo;
            _userId = userId;
            _faceRecognitionModuleName = faceRecognitionModuleName;
        }

        public AuthInfo GetAuthInfo()
        {
            return _authInfo;
        }

        public Guid GetUserId()
        {
            return _userId;
        }

        public string GetFaceRecognitionModuleName()
        {
            return _faceRecognitionModuleName;
        }

        public override bool Equals(object obj)
        {
            var other = obj as PersonSubscriptionKey;
            if (other == null)
            {
                return false;
            }
            return Equals(other);
        }

        /// <summary>
        /// The hash uses the same single field as Equals, so equal keys always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return GetUserId().GetHashCode();
        }

        private bool Equals(PersonSubscriptionKey other)
        {
            return GetUserId().Equals(other.GetUserId());
        }
    }
}
