/*
 * Bundles a login, a password and a payload of any type into one object, filled once through the
 * constructor and read-only from outside.
 */
using System;
using PluginContracts;

namespace SylaFen.Json
{
    [Serializable]
    [SerializableData]
    public class SerializedDataWithAuth<T>
    {
        public SerializedDataWithAuth(string login, string password, T data)
        {
            Login = login;
            Password = password;
            Data = data;
        }

        /// <summary>
        /// Private setters mean only code inside this class can change these values after
        /// construction.
        /// </summary>
        public string Login { get; private set; }

        public string Password { get; private set; }

        public T Data { get; private set; }
    }
}
