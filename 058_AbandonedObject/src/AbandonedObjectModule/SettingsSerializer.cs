/*
 * Deserializes stored detector settings with a custom type binder; a result of the older
 * AnalystSettings type is converted into AbandonedObjectSettings, and any other result is returned
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using AbandonedObject.Common;
using AbandonedObjectDetection;
using PluginTools;
using PluginContracts;

namespace AbandonedObjectModule
{
	public class SettingsSerializer : SettingsSerializerBase
	{
		public override object Deserialize(byte[] buffer, SerializationBinder binder = null)
		{
			var typeBinder = new AssemblyTypeBinder();

			var result = BinaryDeserializer.ijIo3ZTZ0hq(buffer, typeBinder);
			var obj = result as AnalystSettings;
			if (obj != null)
				return AbandonedObjectSettings.ConvertFromOldSettings(obj);
			else
				return result;
		}
	}

	public sealed class AssemblyTypeBinder : SerializationBinder
    {
        public AssemblyTypeBinder()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // Looks up the already-loaded assembly named AbandonedObject.Common; if it is not
            // loaded, BindToType returns null for every name.
            _abandobObjectAssembly = assemblies.FirstOrDefault(a => a.GetName().Name == "AbandonedObject.Common");
        }
        private readonly Assembly _abandobObjectAssembly;
        
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only names containing AbandonedObjectDetection are remapped; returning null leaves
            // the formatter to resolve the type itself.
            if (_abandobObjectAssembly == null || !typeName.Contains("AbandonedObjectDetection"))
                return null;

            if (typeName.Contains("ObservableCollection"))
            {
                var type = typeof(System.Collections.ObjectModel.ObservableCollection<AodZone>);

                // Collection names map to ObservableCollection of AodZone. For its nested
                // SimpleMonitor, the monitor type is read from the private _monitor field of a
                // fresh instance, and the collection type is returned if that field does not
                // exist.
                if (!typeName.Contains("SimpleMonitor"))
                    return type;

                var col = Activator.CreateInstance(type);
                var monitorFieldInfo = type.GetField("_monitor", BindingFlags.Instance |
                                                                 BindingFlags.NonPublic);
                if (monitorFieldInfo == null)
                    return type;

                object monitor = monitorFieldInfo.GetValue(col);
                type = monitor.GetType();
                return type;
            }
            // Any list name in these settings is taken as a list of AodZone.
            if(typeName.Contains("List"))
                return typeof(List<AodZone>);

			// Any other matching name is looked up in the AbandonedObject.Common assembly.
			return _abandobObjectAssembly.GetType(typeName);
        }
	}
}
