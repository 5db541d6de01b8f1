using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using SerializationMarkers;

namespace ColorTools
{
    /// <summary>
    /// Serialization binder that resolves a type name, throws InsecureTypeDetectedException unless
    /// an allow check passes, and otherwise defers to the wrapped binder. IsTypeAllowed applies its
    /// rules in order: enums, interfaces, types marked ArchiveMarker, types from listed assemblies,
    /// listed generic definitions, arrays, then exact known full names. It recurses into generic
    /// arguments and array elements, using name lists from SerializationTypeLists.
    /// </summary>
    internal class SafeTypeBinder : SerializationBinder
	{
		private readonly SerializationBinder innerBinder;

		public SafeTypeBinder(SerializationBinder binder)
		{
			innerBinder = binder;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			// Type.GetType is tried first, and the inner binder is asked only when that fails, so
			// the check runs on whichever type is found.
			var qualifiedName = typeName + ", " + assemblyName;
			var type = Type.GetType(qualifiedName);
            
			if (type == null)
			    type = innerBinder?.BindToType(assemblyName, typeName);

			if (type == null)
			    return null;

			if (!IsTypeAllowed(type))
                throw new CommonTools.InsecureTypeDetectedException("Insecure type found: " + qualifiedName);
                
		    // Once the check passes, the inner binder's answer is returned, or null when there is
		    // no inner binder.
		    return innerBinder?.BindToType(assemblyName, typeName);
		}

	    private bool IsTypeAllowed(Type type)
	    {
	        if (type.IsEnum)
	            return true;

	        if (type.IsInterface)
	            return true;

	        var marker = type.GetCustomAttribute<ArchiveMarkerAttribute>();
	        if (marker != null)
	            return true;

            // A listed assembly admits its non-generic types outright, and its generic types only
            // when every type argument passes too.
            if (IsAssemblyAllowed(type.Assembly))
                return !type.IsGenericType || type.GenericTypeArguments.All(IsTypeAllowed);

	        if (type.IsGenericType)
	            return IsGenericTypeAllowed(type);

            if (type.IsArray)
	        {
	            var inner = type.GetElementType();
	            return IsTypeAllowed(inner);
	        }

	        var name = GetTypeName(type);

            return SerializationTypeLists.KnownTypeNames.Contains(name);
	    }

	    private bool IsGenericTypeAllowed(Type type)
	    {
	        // A listed generic name matches when it is a prefix of namespace plus name, so an
	        // entry ending in List matches List`1.
	        var filter = new TypeNameFilter {qualifiedName = type.Namespace + "." + type.Name};
            if (!SerializationTypeLists.GenericTypeNames.Any(filter.MatchesTypeName))
                return false;

            foreach (var innerType in type.GenericTypeArguments)
            {
                if (!IsTypeAllowed(innerType))
                    return false;
            }

            return true;
        }

	    private bool IsAssemblyAllowed(Assembly assembly)
	    {
	        // ManifestModule.Name is the module's file name, so the list is compared against file
	        // names.
	        var moduleName = assembly.ManifestModule.Name;
	        return SerializationTypeLists.AssemblyNames.Contains(moduleName);
	    }

	    private string GetTypeName(Type type)
	    {
	        if (type.FullName != null)
	            return type.FullName;

	        return type.Namespace + "." + type.Name;
	    }

        private sealed class TypeNameFilter
	    {
	        public string qualifiedName;

	        internal bool MatchesTypeName(string typeName)
	        {
	            return qualifiedName.StartsWith(typeName);
	        }
	    }
	}
}
