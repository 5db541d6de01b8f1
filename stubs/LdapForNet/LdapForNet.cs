// Stand-in for the LdapForNet package (not served here): only the calls 022_ActiveDirectoryAuth makes,
// handing the work to Novell.Directory.Ldap, the LDAP client Mono ships.
using System;
using System.Collections.Generic;
using System.Linq;
using Novell.Directory.Ldap;
using NL = Novell.Directory.Ldap;

namespace LdapForNet.Native
{
	public static class Native
	{
		public enum LdapSchema { LDAP, LDAPS }
		public enum LdapVersion { LDAP_VERSION3 = 3 }
		public enum LdapAuthType { Simple }
		public enum LdapSearchScope { LDAP_SCOPE_BASE = 0, LDAP_SCOPE_ONELEVEL = 1, LDAP_SCOPE_SUBTREE = 2 }
	}
}

namespace LdapForNet
{
	using LdapForNet.Native;

	/// <summary>An LDAP failure; the message carries "Result: &lt;code&gt;" like the package's.</summary>
	public class LdapException : Exception
	{
		public LdapException(string message, int resultCode, Exception inner) : base($"{message}. Result: {resultCode}", inner)
		{
			ResultCode = resultCode;
		}

		public int ResultCode { get; }
	}

	public class LdapCredential
	{
		public string UserName { get; set; }
		public string Password { get; set; }
	}

	public class DirectoryAttribute
	{
		private readonly List<byte[]> values;

		public DirectoryAttribute(string name, List<byte[]> values)
		{
			Name = name;
			this.values = values;
		}

		public string Name { get; }

		public T GetValue<T>()
		{
			var first = values.FirstOrDefault();
			if (first == null)
				return default(T);
			if (typeof(T) == typeof(byte[]))
				return (T)(object)first;
			return (T)(object)System.Text.Encoding.UTF8.GetString(first);
		}
	}

	public class DirectoryEntry
	{
		public string Dn { get; set; }
		public Dictionary<string, DirectoryAttribute> Attributes { get; } = new Dictionary<string, DirectoryAttribute>(StringComparer.OrdinalIgnoreCase);

		public DirectoryAttribute GetAttribute(string name) => Attributes.TryGetValue(name, out var attribute) ? attribute : null;

		public byte[] GetBytes(string name) => GetAttribute(name)?.GetValue<byte[]>();

		public string GetString(string name) => GetAttribute(name)?.GetValue<string>();

		public DirectoryEntry ToDirectoryEntry() => this;
	}

	public class DirectoryControl
	{
		public string Type { get; protected set; }
		public bool IsCritical { get; set; }
		public virtual byte[] GetValue() => null;
	}

	/// <summary>The simple paged results control (RFC 2696): SEQUENCE { size INTEGER, cookie OCTET STRING }.</summary>
	public class PageResultRequestControl : DirectoryControl
	{
		public PageResultRequestControl(int pageSize)
		{
			Type = "1.2.840.113556.1.4.319";
			PageSize = pageSize;
		}

		public int PageSize { get; set; }

		public override byte[] GetValue()
		{
			var size = BitConverter.GetBytes(PageSize).Reverse().SkipWhile(b => b == 0).ToList();
			if (size.Count == 0 || size[0] >= 0x80)
				size.Insert(0, 0);
			var body = new List<byte> { 0x02, (byte)size.Count };
			body.AddRange(size);
			body.AddRange(new byte[] { 0x04, 0x00 });
			body.InsertRange(0, new byte[] { 0x30, (byte)body.Count });
			return body.ToArray();
		}
	}

	public abstract class DirectoryRequest
	{
		public List<DirectoryControl> Controls { get; } = new List<DirectoryControl>();
	}

	public abstract class DirectoryResponse
	{
	}

	public class SearchRequest : DirectoryRequest
	{
		public SearchRequest(string distinguishedName, string filter, Native.Native.LdapSearchScope scope, params string[] attributes)
		{
			DistinguishedName = distinguishedName;
			Filter = filter;
			Scope = scope;
			Attributes = attributes?.ToList() ?? new List<string>();
		}

		public string DistinguishedName { get; set; }
		public string Filter { get; set; }
		public Native.Native.LdapSearchScope Scope { get; set; }
		public List<string> Attributes { get; }
		public bool AttributesOnly { get; set; }
		public TimeSpan TimeLimit { get; set; }
	}

	public class SearchResponse : DirectoryResponse
	{
		public List<DirectoryEntry> Entries { get; } = new List<DirectoryEntry>();
	}

	public class LdapConnection : IDisposable
	{
		private readonly NL.LdapConnection connection = new NL.LdapConnection();

		public void Connect(string hostname, int port, Native.Native.LdapSchema schema, Native.Native.LdapVersion version)
		{
			Run("Connect", () => connection.Connect(hostname, port));
		}

		public void Bind(Native.Native.LdapAuthType authType, LdapCredential credential)
		{
			Run("BindSimple", () => connection.Bind(3, credential.UserName, credential.Password));
		}

		public DirectoryResponse SendRequest(DirectoryRequest request)
		{
			var search = (SearchRequest)request;
			var response = new SearchResponse();
			Run("Search", () =>
			{
				var constraints = new LdapSearchConstraints(connection.SearchConstraints);
				constraints.ServerTimeLimit = (int)search.TimeLimit.TotalSeconds;
				constraints.BatchSize = 0;
				constraints.setControls(search.Controls
					.Select(control => new LdapControl(control.Type, control.IsCritical, Array.ConvertAll(control.GetValue(), b => (sbyte)b)))
					.ToArray());
				var attributes = search.Attributes.Count == 0 ? null : search.Attributes.ToArray();
				var results = connection.Search(search.DistinguishedName, (int)search.Scope, search.Filter, attributes, search.AttributesOnly, constraints);
				while (results.hasMore())
				{
					response.Entries.Add(ToEntry(results.next()));
				}
			});
			return response;
		}

		public DirectoryEntry GetRootDse()
		{
			DirectoryEntry entry = null;
			Run("Search", () => entry = ToEntry(connection.Read("", new[] { "*", "+" })));
			return entry;
		}

		public void Dispose()
		{
			if (!connection.Connected)
				return;
			try
			{
				connection.Disconnect();
			}
			catch (NullReferenceException)
			{
				// Mono's Novell client can race its own reader thread while shutting the socket down;
				// the connection is closed either way.
			}
		}

		private static DirectoryEntry ToEntry(LdapEntry ldapEntry)
		{
			var entry = new DirectoryEntry { Dn = ldapEntry.DN };
			foreach (LdapAttribute attribute in ldapEntry.getAttributeSet())
			{
				var values = attribute.ByteValueArray.Cast<sbyte[]>().Select(value => Array.ConvertAll(value, b => (byte)b)).ToList();
				entry.Attributes[attribute.Name] = new DirectoryAttribute(attribute.Name, values);
			}

			return entry;
		}

		private static void Run(string method, Action action)
		{
			try
			{
				action();
			}
			catch (NL.LdapException exception)
			{
				throw new LdapException($"{exception.LdapErrorMessage ?? exception.Message}. Method: {method}", exception.ResultCode, exception);
			}
		}
	}
}
