/*
 * Returns the localized user-interface texts for the archive search screens, one static accessor
 * per text. Each accessor passes a fixed, dot-separated key to the shared LocalizationStore
 * instance and returns the result. Nested static classes group the accessors, and the key prefixes
 * mostly follow that nesting: FilterStrings uses "GUI.ArchiveSearch.Filters.", and
 * ColorSearchFilterStrings adds "ColorSearch." after it. No member holds state or caches a string,
 * so every call goes through GetInstance and GetString again and gets whatever the store returns
 * at that moment. GuiStrings and the two outer string classes are partial, so other files can add
 * accessors to the same groups.
 */
namespace Localization
{
    public static partial class GuiStrings
    {
        public static partial class ArchiveSearchStrings
        {
            /// <summary>
            /// Every accessor in this file follows this shape: it takes no arguments, calls
            /// GetInstance on each use, and looks up a key literal. Only the literal decides which
            /// entry the store resolves, and the method name just mirrors it. Renaming a method
            /// leaves the lookup unchanged, but editing a key needs a matching entry under the new
            /// text.
            /// </summary>
            public static string SizeTitle() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.SizeTitle");

            /// <summary>
            /// SizeUse and SizeUseNot are separate keys with separate entries. Neither string is
            /// built from the other, so each must be present on its own.
            /// </summary>
            public static string SizeUse() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.SizeUse");

            public static string SizeUseNot() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.SizeUseNot");

            public static string Speed() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Speed");

            public static string SpeedHeader() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.SpeedHeader");

            public static string Strong() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Strong");

            public static string StrongSearch() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.StrongSearch");

            public static string SwitchOff() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.SwitchOff");

            public static string SwitchOn() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.SwitchOn");

            public static string Table() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Table");

            /// <summary>
            /// The key has a "Tb" segment before "NoFilters…" that the method name drops. The
            /// lookup uses the literal exactly as written, so searching the resources by the method
            /// name will not find this entry.
            /// </summary>
            public static string NoFiltersNearChannelsButtonText() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.TbNoFiltersNearChannelsButtonText");

            /// <summary>
            /// This key also carries the "Tb" prefix that the method name leaves out. It sits
            /// beside the key on the previous accessor under the same group path.
            /// </summary>
            public static string NoFiltersText() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.TbNoFiltersText");

            public static string Title() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Title");

            public static string TorsoCluster() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.TorsoCluster");

            public static string Type() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Type");

            public static string TypeDeleteWarning() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.TypeDeleteWarning");

            public static string TypeOfSearch() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.TypeOfSearch");

            public static string TypeSettings() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.TypeSettings");

            public static string UnknownClassName() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.UnknownClassName");

            public static string UnknownCluster() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.UnknownCluster");

            /// <summary>
            /// The method is spelled UseSash but the key ends in "UseSASH". Only the key text
            /// reaches the store, so the capitalization inside the literal is what has to match the
            /// resource entry.
            /// </summary>
            public static string UseSash() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.UseSASH");

            public static string VehicleClassName() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.VehicleClassName");

            public static string Width() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Width");

            public static string WindowTitle() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.WindowTitle");

            public static string Yes() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Yes");

            /// <summary>
            /// This nested class is not partial, unlike its enclosing classes, so all of its
            /// members must be declared here. Its keys add an "ApplyOrCancelPanel." segment under
            /// the archive search prefix.
            /// </summary>
            public static class ApplyOrCancelPanelStrings
            {
                public static string Cancel() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.ApplyOrCancelPanel.Cancel");

                /// <summary>
                /// The method is named Ok while the key ends in "OK". Changing the method name does
                /// not touch the key.
                /// </summary>
                public static string Ok() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.ApplyOrCancelPanel.OK");
            }

            /// <summary>
            /// Accessors in this class and in its own nested classes build keys under
            /// "GUI.ArchiveSearch.Filters.". Each nested class inserts one further segment named
            /// after its group.
            /// </summary>
            public static class FilterStrings
            {
                /// <summary>
                /// The key spells "Addpattern" with a lowercase p, unlike the method name
                /// AddPattern. Keep the literal as written unless the stored entry changes with it.
                /// </summary>
                public static string AddPattern() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.Addpattern");

                public static string AutoSearch() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.AutoSearch");

                public static string Clear() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.Clear");

                /// <summary>
                /// "ColorSearch2" is a single key segment, so this entry is separate from the
                /// "Filters.ColorSearch.…" keys used by ColorSearchFilterStrings below. The same
                /// holds for FaceSearch2, LineCrossSearch2, PositionSearch2, ProportionSearch2 and
                /// SizeSearch2.
                /// </summary>
                public static string ColorSearch2() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.ColorSearch2");

                public static string CrossCameraSearch() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.CrossCameraSearch");

                public static string FaceOff() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.FaceOff");

                public static string FaceOn() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.FaceOn");

                public static string FaceOnOff() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.FaceOnOff");

                public static string FaceSearch2() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.FaceSearch2");

                public static string HeaderCameras() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.HeaderCameras");

                public static string HeaderTime() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.HeaderTime");

                public static string LineCrossDirection() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.LineCrossDirection");

                public static string LineCrossSearch2() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.LineCrossSearch2");

                public static string Many() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.Many");

                /// <summary>
                /// MaxSize and MinSize resolve keys directly under "Filters.".
                /// SizeSearchFilterStrings.Maximum and Minimum use different keys under
                /// "Filters.SizeSearch.", so changing one pair leaves the other unchanged.
                /// </summary>
                public static string MaxSize() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.MaxSize");

                public static string MessageColorSearch() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.MessageColorSearch");

                public static string MinSize() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.MinSize");

                public static string ObjInterCamera() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.ObjInterCamera");

                public static string Patterns() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.Patterns");

                public static string Position() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.Position");

                public static string PositionSearch2() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.PositionSearch2");

                public static string Proportion() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.Proportion");

                public static string ProportionSearch2() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.ProportionSearch2");

                public static string SetAuto() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SetAuto");

                public static string SetInterCamera() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SetInterCamera");

                public static string SetLineCross() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SetLineCross");

                public static string SetLineCrossOnOff() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SetLineCrossOnOff");

                public static string SetPosition() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SetPosition");

                public static string SetProportion() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SetProportion");

                public static string SetSizes() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SetSizes");

                public static string Similar() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.Similar");

                public static string SimilarTo() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SimilarTo");

                public static string Size() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.Size");

                public static string SizeSearch2() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SizeSearch2");

                public static string SpeedAndAcc() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SpeedAndAcc");

                public static string TypeAdding() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.TypeAdding");

                public static string TypeColorSearch() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.TypeColorSearch");

                /// <summary>
                /// This class groups the color-search tool texts. Its seven accessors all resolve
                /// keys beginning "GUI.ArchiveSearch.Filters.ColorSearch.".
                /// </summary>
                public static class ColorSearchFilterStrings
                {
                    public static string Add() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.ColorSearch.Add");

                    public static string Eraser() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.ColorSearch.Eraser");

                    public static string FastColorSelect() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.ColorSearch.FastColorSelect");

                    public static string Fill() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.ColorSearch.Fill");

                    public static string Pen() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.ColorSearch.Pen");

                    /// <summary>
                    /// SearchFilterName is declared in several nested classes, and each version
                    /// looks up its own key. Callers must name the enclosing class to pick the
                    /// right one, e.g. ColorSearchFilterStrings.SearchFilterName versus
                    /// FaceSearchFilterStrings.SearchFilterName.
                    /// </summary>
                    public static string SearchFilterName() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.ColorSearch.SearchFilterName");

                    public static string ToolSelect() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.ColorSearch.ToolSelect");
                }

                /// <summary>
                /// This class and the four single-member classes after it each expose only
                /// SearchFilterName. Each one differs only in the group segment of its key.
                /// </summary>
                public static class FaceSearchFilterStrings
                {
                    public static string SearchFilterName() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.FaceSearch.SearchFilterName");
                }

                public static class InterCameraSearchFilterStrings
                {
                    public static string SearchFilterName() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.InterCameraSearch.SearchFilterName");
                }

                public static class LineCrossSearchFilterStrings
                {
                    public static string SearchFilterName() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.LineCrossSearch.SearchFilterName");
                }

                public static class PositionSearchFilterStrings
                {
                    public static string SearchFilterName() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.PositionSearch.SearchFilterName");
                }

                public static class ProportionSearchFilterStrings
                {
                    public static string SearchFilterName() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.ProportionSearch.SearchFilterName");
                }

                /// <summary>
                /// Keys here use the plural segment "SearchObjectsTypes" and end with
                /// "SearchObjectType", which the method names leave out. For example, Car()
                /// resolves "GUI.ArchiveSearch.Filters.SearchObjectsTypes.CarSearchObjectType".
                /// </summary>
                public static class SearchObjectTypeStrings
                {
                    public static string AnyObject() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SearchObjectsTypes.AnyObjectSearchObjectType");

                    public static string AutoPlate() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SearchObjectsTypes.AutoPlateSearchObjectType");

                    public static string Car() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SearchObjectsTypes.CarSearchObjectType");

                    public static string People() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SearchObjectsTypes.PeopleSearchObjectType");

                    public static string SomethingElse() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SearchObjectsTypes.SomethingElseSearchObjectType");
                }

                /// <summary>
                /// These three accessors resolve keys under "Filters.SizeSearch.". That includes
                /// the SearchFilterName entry, which is separate from FilterStrings.SizeSearch2.
                /// </summary>
                public static class SizeSearchFilterStrings
                {
                    public static string Maximum() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SizeSearch.Maximum");

                    public static string Minimum() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SizeSearch.Minimum");

                    public static string SearchFilterName() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.Filters.SizeSearch.SearchFilterName");
                }
            }

            /// <summary>
            /// The key path uses "SearchResultsVM" as the group segment rather than the class name.
            /// It ends in "TracknameCaption" with a lowercase n, unlike the method name
            /// TrackNameCaption.
            /// </summary>
            public static class SearchResultsStrings
            {
                public static string TrackNameCaption() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearch.SearchResultsVM.TracknameCaption");
            }
        }

        public static partial class ArchiveSearchManyWindowStrings
        {
            /// <summary>
            /// ArchiveSearchManyWindowStrings is a sibling of ArchiveSearchStrings, not nested in
            /// it. Its keys therefore start with "GUI.ArchiveSearchManyWindow." and do not share
            /// the "GUI.ArchiveSearch." path.
            /// </summary>
            public static string Archive() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.Archive");

            public static string BeginObjectSearch() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.BeginObjectSearch");

            public static string BeginSearch() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.BeginSearch");

            public static string ChannelName() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.ChannelName");

            public static string ChannelsLimitFound() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.ChannelsLimitFound");

            /// <summary>
            /// The minimal-size key uses "Choosing" like its method. The maximal-size accessor on
            /// the next line differs from this pattern.
            /// </summary>
            public static string ChoosingMinimalSizeOfObjects() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.ChoosingMinimalSizeOfObjects");

            /// <summary>
            /// The key text reads "ChossingMaximalSizeOfObjects", which does not match the method
            /// name or the spelling of the neighboring minimal-size key. The lookup depends on this
            /// literal exactly as written.
            /// </summary>
            public static string ChoosingMaximalSizeOfObjects() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.ChossingMaximalSizeOfObjects");

            public static string CrossCamSearch() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.CrossCamSearch");

            public static string Delete() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.Delete");

            public static string DeleteAll() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.DeleteAll");

            public static string EmptyResults() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.EmptyResults");

            public static string EndSearch() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.EndSearch");

            public static string FilteringByProportions() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.FilteringByProportions");

            public static string GoToFrame() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.GoToFrame");

            public static string InfoMessageVMMessage() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.InfoMessageVMMessage");

            public static string NoChannelsSelected() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.NoChannelsSelected");

            public static string NoFaceChannelsSelected() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.NoFaceChannelsSelected");

            public static string PatternSearchCondition() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.PatternSearchCondition");

            public static string PatternSearchHint() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.PatternSearchHint");

            /// <summary>
            /// The three PatternSearchSimilarTo accessors all use "Similiar" in their keys while
            /// the method names use "Similar". A search over the resource keys needs the spelling
            /// from the literals.
            /// </summary>
            public static string PatternSearchSimilarToAll() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.PatternSearchSimiliarToAll");

            public static string PatternSearchSimilarToAny() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.PatternSearchSimiliarToAny");

            public static string PatternSearchSimilarToMost() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.PatternSearchSimiliarToMost");

            public static string ResultGroup() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.ResultGroup");

            /// <summary>
            /// This is the last accessor of the window group. Further texts for the same window can
            /// be added here or in another part of this partial class, using the same
            /// "GUI.ArchiveSearchManyWindow." prefix.
            /// </summary>
            public static string SaveIndex() => LocalizationStore.GetInstance().GetString("GUI.ArchiveSearchManyWindow.SaveIndex");
        }
    }
}
