/*
 * Config loader that reports itself as "webclient" through the whoami value in the config request
 * URL.
 */
using CydaTra.ConfigObjects;
using CydaTra.Utils;
using System.Xml.Serialization;


using CydaTra.Logger;



using System.Windows.Ink;

using System.Windows.Controls;

namespace CydaTra
{
	internal class WebClientConfugLoader : ConfigLoader
	{
		private const string ClientType = "webclient";
		protected override string GetWhoAmI()
		{
			return ClientType;
		}
	}
}
