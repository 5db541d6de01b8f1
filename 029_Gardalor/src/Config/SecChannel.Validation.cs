using System;
using System.Linq;

namespace Gardalor.Config
{
	/// <summary>
	/// A channel's analysts as the client's config validation asks for them, and two channel settings it checks:
	/// set up (a channel the config lists is, unless marked otherwise) and registrator only (the channel is only
	/// passed through: no archive, detector or analysts).
	/// </summary>
	public partial class SecChannel
	{
		public bool IsConfigured { get; set; } = true;

		public bool IsOnlyRegistratorChannel { get; set; }

		public bool IsAttachedAnyAnalyst() => AttachedAnalysts != null && AttachedAnalysts.Any();

		public bool IsAttachedAnalyst(Guid analystId) => AttachedAnalysts != null && AttachedAnalysts.Contains(analystId);

		public bool IsAttachedAnalyst(string analystId) => IsAttachedAnalyst(new Guid(analystId));
	}
}
