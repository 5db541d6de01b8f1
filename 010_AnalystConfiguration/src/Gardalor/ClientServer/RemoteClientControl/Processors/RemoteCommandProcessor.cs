using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using AppEnvironment;
using Gardalor.Config;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    /// <summary>
    /// A named command. InitCommandProcessor takes the caller and the request parameters: each
    /// parameter sets the public field or property of the same name (case ignored), converted to
    /// its type (Guid, bool, numbers, DateTime, enums by name or number, strings).
    /// </summary>
    [Serializable]
    public abstract class RemoteCommandProcessor : IClientCommandProcessor
    {
        [NonSerialized]
        private User _initiator;

        public User Initiator => _initiator;

        /// <summary>True when the command runs on the server that hosts its channel.</summary>
        public virtual bool ExecuteOnTargetServer => false;

        public virtual bool ValidateArguments()
        {
            return true;
        }

        /// <summary>Runs the command on this server.</summary>
        public virtual object Execute(ICommand command)
        {
            throw new InvalidOperationException(GetType().Name + " runs on the operator workstation, not on the server.");
        }

        public void InitCommandProcessor(User user, IEnumerable<RequestParameter> parameters)
        {
            _initiator = user;
            if (parameters == null)
                return;
            foreach (var parameter in parameters)
                SetArgument(parameter.Name, parameter.Value);
        }

        private void SetArgument(string name, string value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
            var field = GetType().GetField(name, flags);
            if (field != null && !field.IsInitOnly)
            {
                field.SetValue(this, Convert(value, field.FieldType));
                return;
            }
            var property = GetType().GetProperty(name, flags);
            if (property != null && property.CanWrite)
                property.SetValue(this, Convert(value, property.PropertyType));
        }

        private static object Convert(string value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
                return null;
            if (target == typeof(string))
                return value;
            if (target == typeof(Guid))
                return Guid.Parse(value);
            if (target == typeof(bool))
                return value == "1" || bool.Parse(value);
            if (target == typeof(DateTime))
            {
                DateTime time;
                return DateTimeParser.TryParseTimeStamp(value, out time) ? time : DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
            if (target.IsEnum)
                return Enum.Parse(target, value, true);
            return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
