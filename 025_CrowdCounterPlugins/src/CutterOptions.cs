/*
 * Holds a counting profile: total limits, perspective values, named detection zones and a
 * human-size rectangle. SettingsMapper copies these into a CrowdCounterSettings and converts each
 * FloatRect into a System.Windows.Rect.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace CrowdCounterPlugins {
  internal class ProfileSettings {
    public int MaxTotalCount;
    public int MedTotalCount;

    /// <summary>
    /// These fields start non-null, so ToCounterSettings can read them without null checks on a
    /// fresh profile.
    /// </summary>
    public PerspectiveConfig Perspective = new PerspectiveConfig();
    public List<DetectionZone> Zones = new List<DetectionZone>();
    public FloatRect HumanRect = new FloatRect();
    public String ProfileName = "Nothing";
  }

  internal class PlaceholderConfig {

  }

  internal class DetectionZone {
    public String Name;

    public FloatRect Area;
    public Int32 SortOrder;
    public Int32 MaxCount;
  }

  internal class PerspectiveConfig : PerspectiveBase {
    public PerspectiveConfig() {
    }
  }

  /// <summary>
  /// Six plain values that ToPerspectiveSettings copies field by field, without any conversion.
  /// </summary>
  internal abstract class PerspectiveBase
  {
    public Double X1;
    public Double X2;
    public Double H1;
    public Double H2;
    public Double Y1;
    public Double Y2;
  }

  /// <summary>Аналог типа Rect.</summary>
  public class FloatRect {
    public Single X;
    public Single Y;
    public Single Width;
    public Single Height;
  }

  /// <summary>
  /// Pairs a frame with the processor that handles it.
  /// </summary>
  public class FrameContext {
    public PluginContracts.ImageFrame Frame;
    public PluginContracts.FrameProcessor Processor;
  }

  internal static class SettingsMapper {
    public static CrowdCounter.Common.CrowdCounterSettings ToCounterSettings(ProfileSettings profile) {
      var nFind = new CrowdCounter.Common.CrowdCounterSettings();
      nFind.CntMaxTotal = profile.MaxTotalCount;
      nFind.CntMedTotal = profile.MedTotalCount;
      // Clears the default list before adding, so the result holds only the profile's zones, in
      // list order.
      nFind.DetectionAreas.Clear();
      foreach (var zone in profile.Zones) {
        nFind.DetectionAreas.Add(ToZoneDef(zone));
      }
      nFind.HumanRect = ToRect(profile.HumanRect);
      nFind.PerspectiveSettings = ToPerspectiveSettings(profile.Perspective);

      return nFind;
    }

    private static Gardalor.Analysis.PerspectiveSettings ToPerspectiveSettings(PerspectiveConfig perspective) {
      return new Gardalor.Analysis.PerspectiveSettings { H1 = perspective.H1, H2 = perspective.H2, X1 = perspective.X1, X2 = perspective.X2, Y1 = perspective.Y1, Y2 = perspective.Y2    };
    }

    private static CrowdCounter.Common.DetectZoneDef ToZoneDef(DetectionZone zone) {
      // Copies the maximum, the name and the area; the area goes through the same conversion as
      // HumanRect.
      return new CrowdCounter.Common.DetectZoneDef { CntMax = zone.MaxCount, Name = zone.Name, Zone = ToRect(zone.Area) };
    }

    /// <summary>Из одного объекта в другой.</summary>
    private static Rect ToRect(FloatRect rect) {
      // Widens each float to double; the Rect constructor throws if Width or Height is negative.
      return new Rect(rect.X, rect.Y, rect.Width, rect.Height);
    }
  }
}
