/*
 * Exposes user-interface text as parameterless static methods grouped into nested static classes.
 * Each method passes one fixed dotted key to LocalizationStore.GetInstance().GetString and returns
 * the result unchanged, with no caching, formatting or checks. The nesting follows the key path
 * only loosely: most C# class names add a Strings or Notes suffix that the keys lack, and the
 * Screens group maps to keys under GUI.Tracker. The file holds no fields, so the only shared state
 * is whatever store instance GetInstance returns, and no method depends on another or on call
 * order.
 */
namespace Localization
{
	public static partial class GuiStrings
	{
		public static partial class SelfDiagnostics
		{
			public static partial class HelpfulNotes
			{
				public static partial class TotalCpuOverloadNotes
				{
					/// <summary>
					/// The key segment here is TotalCpuOverload, without the Notes suffix the class
					/// carries; TotalMemoryOverloadNotes follows the same pattern. Keys therefore
					/// cannot be built mechanically from class names, and each literal must be kept
					/// in step with the store's entries by hand.
					/// </summary>
					public static string Title()
					{
						return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.TotalCpuOverload.Title");
					}
				}

				/// <summary>
				/// Unlike its CPU sibling, this class is not partial, so the three methods here
				/// (Description, Recommendations and Title) are all it has. All three read keys
				/// under the GUI.SelfDiagnostics.HelpfulNotes.TotalMemoryOverload prefix.
				/// </summary>
				public static class TotalMemoryOverloadNotes
				{
					public static string Description()
					{
						return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.TotalMemoryOverload.Description");
					}

					public static string Recommendations()
					{
						// The store is queried with this literal exactly as written, so the key
						// text, not the method name, decides which entry comes back. Renaming
						// Recommendations leaves the lookup unchanged, while editing the literal
						// changes which entry is read.
						return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.TotalMemoryOverload.Recommendatios");
					}

					public static string Title()
					{
						return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.TotalMemoryOverload.Title");
					}
				}

				/// <summary>
				/// The class is named VideoServerLostNotes, but both of its keys sit under
				/// VideoAnalitycsServerLostConnection. A search for the class name in the resource
				/// data will not find these entries; search for the key segment instead.
				/// </summary>
				public static class VideoServerLostNotes
				{
					public static string Description()
					{
						return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.VideoAnalitycsServerLostConnection.Description");
					}

					public static string Title()
					{
						return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.VideoAnalitycsServerLostConnection.Title");
					}
				}
			}
		}

		/// <summary>
		/// Four status labels sit under GUI.ServerStatusInfo, and here the class name matches the
		/// key segment with no suffix. Nothing links the four values, so the caller decides which
		/// label fits a given server state.
		/// </summary>
		public static class ServerStatusInfo
		{
			public static string CriticalErrors()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ServerStatusInfo.CriticalErrors");
			}

			public static string NonCriticalErrors()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ServerStatusInfo.NonCriticalErrors");
			}

			public static string ServerIsActive()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ServerStatusInfo.ServerIsActive");
			}

			public static string ServerStopped()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ServerStatusInfo.ServerStopped");
			}
		}

		/// <summary>
		/// The Strings suffix on this class and on every following class exists only in C#:
		/// ServiceStrings reads GUI.Service, SlidesStrings reads GUI.Slides, and so on. When a
		/// class is added or renamed, its keys keep the bare segment.
		/// </summary>
		public static class ServiceStrings
		{
			public static string ConfirmFirst()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Service.ConfirmFirst");
			}

			public static string FailInstallService()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Service.FailInstallService");
			}

			/// <summary>
			/// This is a separate entry from FailInstallService, fetched by its own key. Choosing
			/// between the short message and the one with support information is up to the caller;
			/// neither method falls back to the other.
			/// </summary>
			public static string FailInstallServiceAndSupportInfo()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Service.FailInstallServiceAndSupportInfo");
			}

			public static string ShowAll()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Service.ShowAll");
			}

			public static string Trace()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Service.Trace");
			}

			/// <summary>
			/// Trace and TraceHuman are two independent keys under GUI.Service. Both come back as
			/// plain strings from the store, and nothing here converts one into the other.
			/// </summary>
			public static string TraceHuman()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Service.TraceHuman");
			}
		}

		/// <summary>
		/// SetupNetworkPortsStrings and SetupNetworkPortsWindowStrings read distinct prefixes,
		/// GUI.SetupNetworkPorts and GUI.SetupNetworkPortsWindow. Moving a method between the two
		/// classes without changing its key keeps it reading the old entry.
		/// </summary>
		public static class SetupNetworkPortsStrings
		{
			public static string AllFieldsRequired()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPorts.AllFieldsRequired");
			}

			public static string AllPortsAvailable()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPorts.AllPortsAvailable");
			}

			public static string CheckPortsAvailability()
			{
				// The last key segment is spelled differently from the method name; the literal is
				// what must agree with the store.
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPorts.CheckPortsAvailibility");
			}

			/// <summary>
			/// This reads the CheckPortsAvailibilityTitle key, the title counterpart of the lookup
			/// above. The two keys share a stem, but each is its own entry with no fallback between
			/// them.
			/// </summary>
			public static string CheckPortsAvailabilityTitle()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPorts.CheckPortsAvailibilityTitle");
			}

			public static string NetworkPortsStatus()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPorts.NetworkPortsStatus");
			}

			public static string SomePortsClosed()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPorts.SomePortsClosed");
			}

			public static string SomePortsClosedOrInaccessible()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPorts.SomePortsClosedOrInaccessible");
			}
		}

		/// <summary>
		/// These are window-level labels under GUI.SetupNetworkPortsWindow. PortNotVerified and
		/// PortUnavailable are separate entries, so a caller showing per-port state picks one
		/// method for each case.
		/// </summary>
		public static class SetupNetworkPortsWindowStrings
		{
			public static string CheckAvailabilityPorts()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPortsWindow.CheckAvailabilityPorts");
			}

			public static string Default()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPortsWindow.Default");
			}

			/// <summary>
			/// This key differs from PortUnavailable, and neither call inspects any port; it only
			/// returns the stored text.
			/// </summary>
			public static string PortNotVerified()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPortsWindow.PortNotVerified");
			}

			public static string PortUnavailable()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPortsWindow.PortUnavailable");
			}

			public static string Title()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SetupNetworkPortsWindow.Title");
			}
		}

		/// <summary>
		/// Seven slide-view labels sit under GUI.Slides. Each call goes back to the store, so a
		/// caller that needs the same label repeatedly can keep the returned string rather than
		/// call again.
		/// </summary>
		public static class SlidesStrings
		{
			public static string DisableSlideDialogFirstMess()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Slides.DisableSlideDialogFirstMess");
			}

			/// <summary>
			/// This key is separate from DisableSlideDialogFirstMess. A dialog showing both a
			/// message and a question fetches each with its own call.
			/// </summary>
			public static string DisableSlideDialogFirstQuestion()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Slides.DisableSlideDialogFirstQuestion");
			}

			public static string DisableSlideShow()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Slides.DisableSlideShow");
			}

			public static string FirstSlideButton()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Slides.FirstSlideButton");
			}

			public static string LastSlideButton()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Slides.LastSlideButton");
			}

			public static string NextSlideButton()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Slides.NextSlideButton");
			}

			public static string SlideViewTitle()
			{
				return LocalizationStore.GetInstance().GetString("GUI.Slides.SlideViewTitle");
			}
		}

		/// <summary>
		/// Six labels sit under GUI.SoundDetector, and the key segment matches the class name minus
		/// the Strings suffix. LoudSoundEvent and LoudSoundEventComment are separate entries.
		/// </summary>
		public static class SoundDetectorStrings
		{
			public static string DetectorName()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SoundDetector.DetectorName");
			}

			public static string DetectorThresh()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SoundDetector.DetectorThresh");
			}

			public static string LoudSoundEvent()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SoundDetector.LoudSoundEvent");
			}

			public static string LoudSoundEventComment()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SoundDetector.LoudSoundEventComment");
			}

			public static string ShowDetector()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SoundDetector.ShowDetector");
			}

			public static string ShowIndicatorContextMenuHeader()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SoundDetector.ShowIndicatorContextMenuHeader");
			}
		}

		/// <summary>
		/// Twelve methods read keys directly under GUI.SslCertificate. The nested
		/// MultiAcceptCertificatesWindowStrings class extends that prefix by one segment, so its
		/// keys stay grouped beneath this one.
		/// </summary>
		public static class SslCertificateStrings
		{
			public static string AcceptButton()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.AcceptButton");
			}

			public static string AcceptCertificateHeader()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.AcceptCertificateHeader");
			}

			public static string CertificateInfo()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.CertificateInfo");
			}

			public static string CertificateIssuer()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.CertificateIssuer");
			}

			public static string CertificateOwner()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.CertificateOwner");
			}

			public static string NotificationFullText()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.NotificationFullText");
			}

			public static string NotificationShortText()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.NotificationShortText");
			}

			/// <summary>
			/// AcceptButton and RejectButton are independent keys. This class only supplies the
			/// labels and makes no decision about a certificate.
			/// </summary>
			public static string RejectButton()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.RejectButton");
			}

			public static string UntrustedCertificateShouldAccept()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.UntrustedCertificateShouldAccept");
			}

			public static string UntrustedCertificateWarning()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.UntrustedCertificateWarning");
			}

			/// <summary>
			/// ValidFrom and ValidTo return only label text; any dates shown next to them come from
			/// the caller, not from here.
			/// </summary>
			public static string ValidFrom()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.ValidFrom");
			}

			public static string ValidTo()
			{
				return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.ValidTo");
			}

			/// <summary>
			/// Every key here starts with GUI.SslCertificate.MultiAcceptCertificatesWindow,
			/// mirroring this class's position inside SslCertificateStrings. This nesting is one of
			/// the places where class path and key path line up, apart from the suffix.
			/// </summary>
			public static class MultiAcceptCertificatesWindowStrings
			{
				public static string AcceptAllButton()
				{
					return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.MultiAcceptCertificatesWindow.AcceptAllButton");
				}

				public static string AcceptOneButton()
				{
					return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.MultiAcceptCertificatesWindow.AcceptOneButton");
				}

				public static string CertificateAccepted()
				{
					return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.MultiAcceptCertificatesWindow.CertificateAccepted");
				}

				public static string CertificateRejected()
				{
					return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.MultiAcceptCertificatesWindow.CertificateRejected");
				}

				public static string CertificateStatusColumn()
				{
					return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.MultiAcceptCertificatesWindow.CertificateStatusColumn");
				}

				public static string CloseButton()
				{
					return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.MultiAcceptCertificatesWindow.CloseButton");
				}

				/// <summary>
				/// The method is named WindowHeader, but its key's last segment is
				/// MultiAcceptCertificatesWindowHeader, repeating the window name. Search by the
				/// key, not the method, when locating the entry.
				/// </summary>
				public static string WindowHeader()
				{
					return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.MultiAcceptCertificatesWindow.MultiAcceptCertificatesWindowHeader");
				}

				/// <summary>
				/// There is RejectOneButton but no reject-all counterpart to AcceptAllButton in
				/// this class, and it is not partial, so these ten methods are its whole set.
				/// </summary>
				public static string RejectOneButton()
				{
					return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.MultiAcceptCertificatesWindow.RejectOneButton");
				}

				public static string ServerNameColumn()
				{
					return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.MultiAcceptCertificatesWindow.ServerNameColumn");
				}

				public static string ShowOneInfoButton()
				{
					return LocalizationStore.GetInstance().GetString("GUI.SslCertificate.MultiAcceptCertificatesWindow.ShowOneInfoButton");
				}
			}
		}

		/// <summary>
		/// Three timeline labels sit under GUI.TimeLine. CollapseAll and ExpandAll are separate
		/// keys, and TooltipTimeSpanHint is returned as stored.
		/// </summary>
		public static class TimeLineStrings
		{
			public static string CollapseAll()
			{
				return LocalizationStore.GetInstance().GetString("GUI.TimeLine.CollapseAll");
			}

			public static string ExpandAll()
			{
				return LocalizationStore.GetInstance().GetString("GUI.TimeLine.ExpandAll");
			}

			public static string TooltipTimeSpanHint()
			{
				return LocalizationStore.GetInstance().GetString("GUI.TimeLine.TooltipTimeSpanHint");
			}
		}

		/// <summary>
		/// This is the largest group, with 33 methods under GUI.ToolPanel, listed in alphabetical
		/// order by name. The class is not partial, so a new tool-panel label goes here with a key
		/// under the same prefix.
		/// </summary>
		public static class ToolPanelStrings
		{
			public static string About()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.About");
			}

			public static string AdditionalPrograms()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.AdditionalPrograms");
			}

			public static string AlarmLog()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.AlarmLog");
			}

			public static string AllCategories()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.AllCategories");
			}

			public static string AllEvents()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.AllEvents");
			}

			public static string AllInitiators()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.AllInitiators");
			}

			public static string AllPriority()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.AllPriority");
			}

			public static string AllTypes()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.AllTypes");
			}

			public static string Apply()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Apply");
			}

			public static string ArchiveEpisodes()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.ArchiveEpisodes");
			}

			public static string ArchiveMarks()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.ArchiveMarks");
			}

			public static string BeforeGridChange()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.BeforeGridChange");
			}

			public static string CanPinnedNewView()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.CanPinnedNewView");
			}

			public static string Channels()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Channels");
			}

			public static string ClientViewsEditor()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.ClientViewsEditor");
			}

			public static string CloudPersonalArea()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.CloudPersonalArea");
			}

			public static string Configurator()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Configurator");
			}

			public static string Exit()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Exit");
			}

			/// <summary>
			/// Exit and ExitButton read different keys, as do LocalConfig and LocalConfigButton.
			/// The paired names return separately stored texts and never share an entry.
			/// </summary>
			public static string ExitButton()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.ExitButton");
			}

			public static string Grids()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Grids");
			}

			public static string Guard()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Guard");
			}

			public static string Help()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Help");
			}

			public static string Intercept()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Intercept");
			}

			public static string Key()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Key");
			}

			public static string LocalConfig()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.LocalConfig");
			}

			public static string LocalConfigButton()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.LocalConfigButton");
			}

			public static string MenuTitle()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.MenuTitle");
			}

			public static string Modules()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Modules");
			}

			/// <summary>
			/// This class has a No label but no Yes label among its members.
			/// </summary>
			public static string No()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.No");
			}

			public static string NotificationChatCaption()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.NotificationChatCaption");
			}

			public static string Profiles()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Profiles");
			}

			/// <summary>
			/// Seconds returns only the unit word; no number is combined with it here.
			/// </summary>
			public static string Seconds()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Seconds");
			}

			public static string Settings()
			{
				return LocalizationStore.GetInstance().GetString("GUI.ToolPanel.Settings");
			}
		}

		public static partial class Screens
		{
			/// <summary>
			/// Screens is partial, and its classes read keys under GUI.Tracker rather than
			/// GUI.Screens. From here on, the C# path and the key path diverge at the second
			/// segment.
			/// </summary>
			public static class AlertCommonControlStrings
			{
				public static string Time()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.AlertCommonControl.Time");
				}

				public static string VehicleCategories()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.AlertCommonControl.VehicleCategories");
				}
			}

			/// <summary>
			/// Six editing-action labels sit under GUI.Tracker.BindingUtils. Up and Down are
			/// separate entries, and no list is moved here; the class only supplies text.
			/// </summary>
			public static class BindingUtilsStrings
			{
				public static string AddLine()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.BindingUtils.AddLine");
				}

				public static string AddZone()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.BindingUtils.AddZone");
				}

				public static string Delete()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.BindingUtils.Delete");
				}

				public static string Down()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.BindingUtils.Down");
				}

				public static string Rename()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.BindingUtils.Rename");
				}

				public static string Up()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.BindingUtils.Up");
				}
			}

			/// <summary>
			/// The key writes PC in capitals, while the class name uses Pc. The literal is passed
			/// to the store verbatim.
			/// </summary>
			public static class ClientMenuItemPcStrings
			{
				public static string ItemName()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.ClientMenuItemPC.ItemName");
				}

				public static string Title()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.ClientMenuItemPC.Title");
				}
			}

			/// <summary>
			/// Upper-limit and lower-limit errors use two keys, WrongSizesErrorMax and
			/// WrongSizesErrorMin. The caller picks one based on which bound failed, since neither
			/// method checks any size itself.
			/// </summary>
			public static class DetectorThresholdsSetterEditorStrings
			{
				public static string WrongSizesErrorMax()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.DetectorThresholdsSetterEditor.WrongSizesErrorMax");
				}

				public static string WrongSizesErrorMin()
				{
					return LocalizationStore.GetInstance().GetString("GUI.Tracker.DetectorThresholdsSetterEditor.WrongSizesErrorMin");
				}
			}
		}
	}
}
