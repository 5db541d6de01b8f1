/*
 * Shared helpers: an event-args type carrying one value, a name generator that appends rising
 * numbers until a name is free, class-level marker attributes, lookups for the assembly directory
 * and some defaults, and a static registry mapping runtime types to validators. The registry's
 * dictionary is static, so every caller shares it. Register must have run for an instance's
 * runtime type before Resolve or TryGetAliases is called for it, because Resolve indexes the
 * dictionary directly.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Gardalor.Common
{

	#region Event Args
	public class DataEventArgs<T> : EventArgs
	{
		public T Value;

		public DataEventArgs(T value)
		{
			Value = value;
		}
	}
    #endregion

    public static class UniqueNameGenerator
    {
        /// <summary>
        /// Returns name unchanged if it is not already in names; otherwise it tries suffixes from 2
        /// upward. For example, "Item" with names {"Item", "Item 2"} gives "Item 3". Each attempt
        /// enumerates names again.
        /// </summary>
        public static string GenerateUniqueName(string name, IEnumerable<string> names, string format = " {0}")
        {
            var result = name;
            var ina = 1;
            while (names.Any(item => item == result))
            {
                ++ina;
                var str = string.Format(format, ina);
                result = name + str;
            }

            return result;
        }
    }


	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class LabelAttribute : Attribute
	{
		public string Label;

		public LabelAttribute(string label)
		{
			Label = label;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class TagAttribute : Attribute
	{
		public string Tag;

		public TagAttribute(string tag)
		{
			Tag = tag;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class MarkerAttribute : Attribute
	{
		public MarkerAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ExcludeAttribute : Attribute
	{}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class IncludeAttribute : Attribute
	{}

	public class AppPaths
	{
        public static string GetAssemblyDirectory(System.Reflection.Assembly currAssembly)
        	{
        		// CodeBase is a URI, so its Path is percent-escaped; unescaping turns sequences
        		// such as %20 back into spaces before the directory is taken.
        		var codeBase = new UriBuilder(currAssembly.CodeBase);
        		var path = Uri.UnescapeDataString(codeBase.Path);
        		return System.IO.Path.GetDirectoryName(path);
        	}

		[System.Runtime.CompilerServices.SpecialName]
		public static System.Threading.ThreadPriority DefaultThreadPriority()
		{
			return System.Threading.ThreadPriority.BelowNormal;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static ProviderRegistry.ProviderHandle DefaultProvider()
		{
			return ProviderRegistry.ProviderHandle.GetDefault();
		}
    }
		
	public static class ComponentRegistry
	{		
		/// <summary>
		/// Keyed by the owner's runtime type, not by T. Dictionary.Add throws ArgumentException if
		/// that type already has a validator.
		/// </summary>
		public static void Register<T>(T owner, IValidator<T> validator) where T : IValidationRunner<T>
		{
			validators.Add(owner.GetType(), validator);
		}
		
		public static IValidator<T> Resolve<T>(T value) where T : IValidationRunner<T>
		{
			// The indexer throws KeyNotFoundException for an unregistered type. The 'as' cast
			// yields null if the stored validator is not an IValidator<T> for this T.
			return validators[value.GetType()] as IValidator<T>;
		}

		/// <summary>
		/// Resolves the validator for the value's runtime type and hands it to value.Run; both the
		/// result and the messages come from Run.
		/// </summary>
		public static bool TryGetAliases<T>(this T value, out IEnumerable<string> messages) where T : IValidationRunner<T>
		{
			var validator = Resolve<T>(value);
			return value.Run(validator, out messages);
		}
		
		/// <summary>
		/// Values are stored as object so that validators for different T can share one dictionary.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<Type, Object> validators =
			new System.Collections.Generic.Dictionary<Type, Object>()
		;
	}
}
