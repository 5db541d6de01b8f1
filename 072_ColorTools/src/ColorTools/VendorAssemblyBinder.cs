using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;

namespace ColorTools
{
    /// <summary>
    /// Serialization binder that tries the wrapped binder first and otherwise maps types carrying
    /// one of the listed vendor names onto the first listed vendor. The SDK assembly is looked up
    /// once among the assemblies already loaded in the current domain, and when it is absent no
    /// mapping happens.
    /// </summary>
    public class VendorAssemblyBinder : SerializationBinder
	{
		private readonly SerializationBinder innerBinder;

	    /// <summary>
	    /// PublicationOnly lets racing threads each run FindSdkAssembly; the first result is kept,
	    /// even if that result is null.
	    /// </summary>
	    private static readonly Lazy<Assembly> sdkAssembly =
	        new Lazy<Assembly>(FindSdkAssembly, LazyThreadSafetyMode.PublicationOnly);

	    /// <summary>
	    /// Order matters: TryFindVendor returns the first entry found, and the first entry is also
	    /// the replacement target.
	    /// </summary>
	    private static readonly List<string> vendorNames = new List<string>
	        {
                "Macroscop",
                "Lornelio",
                "Tellanor"
	        };

		public VendorAssemblyBinder(SerializationBinder binder = null)
		{
			innerBinder = binder;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type;
			if (innerBinder != null)
			{
				type = innerBinder.BindToType(assemblyName, typeName);
				if (type != null)
				{
					return type;
				}
			}

			type = BindToVendorType(assemblyName, typeName);
			return type;
		}

	    private Type BindToVendorType(string assemblyName, string typeName)
	    {
	        if (sdkAssembly.Value == null)
	            return null;

	        string vendor;
            if (!TryFindVendor(assemblyName, typeName, out vendor))
                return null;

            // Names that already carry the target vendor are not mapped.
            if (vendor.Equals("Macroscop", StringComparison.InvariantCultureIgnoreCase))
                return null;

	        // When the vendor appears in the assembly name, the unchanged type name is looked up
	        // inside the SDK assembly.
	        if (assemblyName.Contains(vendor))
	            return sdkAssembly.Value.GetType(typeName);

	        // Otherwise only the vendor token in the type name is swapped, for example
	        // "Lornelio.X" becomes "Macroscop.X".
	        return Type.GetType(typeName.Replace(vendor, "Macroscop"));
	    }

	    /// <summary>
	    /// A vendor found in either the assembly name or the type name counts, and entries are
	    /// checked in list order.
	    /// </summary>
	    private bool TryFindVendor(string assemblyName, string typeName, out string vendorName)
	    {
	        vendorName = null;
	        foreach (var vendor in vendorNames)
	        {
                var inA = assemblyName.Contains(vendor);
                var inB = typeName.Contains(vendor);
                if (inA || inB)
	            {
	                vendorName = vendor;
	                return true;
	            }
	        }

	        return false;
	    }

	    /// <summary>
	    /// Matches the simple assembly name case-insensitively, and returns null when that assembly
	    /// is not loaded yet.
	    /// </summary>
	    private static Assembly FindSdkAssembly()
	    {
	        var assembly = AppDomain.CurrentDomain.GetAssemblies()
	            .FirstOrDefault(a => a.GetName().Name.Equals("MacroscopSDK", StringComparison.InvariantCultureIgnoreCase));

	        if (assembly != null)
	            return assembly;

            return null;
        }
	}
}
