// Stand-in for Telerik WinControls: the localization provider pattern the grid's strings come from.
namespace Telerik.WinControls.Localization
{
    /// <summary>Holds the current provider of localized strings of one kind.</summary>
    public class LocalizationProvider<T> where T : class, new()
    {
        private static T current;
        public static T CurrentProvider { get => current ?? (current = new T()); set => current = value; }
        public virtual string GetLocalizedString(string id) => id;
    }
}

namespace Telerik.WinControls.UI.Localization
{
    public static class RadGridStringId
    {
        public const string NoDataText = "NoDataText";
        public const string CopyMenuItem = "CopyMenuItem";
        public const string PasteMenuItem = "PasteMenuItem";
        public const string EditMenuItem = "EditMenuItem";
        public const string ClearValueMenuItem = "ClearValueMenuItem";
        public const string DeleteRowMenuItem = "DeleteRowMenuItem";
        public const string SortAscendingMenuItem = "SortAscendingMenuItem";
        public const string SortDescendingMenuItem = "SortDescendingMenuItem";
        public const string ClearSortingMenuItem = "ClearSortingMenuItem";
        public const string FilterFunctionContains = "FilterFunctionContains";
        public const string FilterFunctionEqualTo = "FilterFunctionEqualTo";
        public const string FilterFunctionNotEqualTo = "FilterFunctionNotEqualTo";
        public const string AddNewRowString = "AddNewRowString";
        public const string CutMenuItem = "CutMenuItem";
        public const string HideMenuItem = "HideMenuItem";
        public const string BestFitMenuItem = "BestFitMenuItem";
    }

    /// <summary>Grid strings; a subclass overrides GetLocalizedString to translate them.</summary>
    public class RadGridLocalizationProvider : Telerik.WinControls.Localization.LocalizationProvider<RadGridLocalizationProvider>
    {
        public override string GetLocalizedString(string id)
        {
            switch (id)
            {
                case RadGridStringId.NoDataText: return "No data to display";
                case RadGridStringId.CopyMenuItem: return "Copy";
                case RadGridStringId.PasteMenuItem: return "Paste";
                case RadGridStringId.EditMenuItem: return "Edit";
                case RadGridStringId.ClearValueMenuItem: return "Clear Value";
                case RadGridStringId.DeleteRowMenuItem: return "Delete Row";
                case RadGridStringId.SortAscendingMenuItem: return "Sort Ascending";
                case RadGridStringId.SortDescendingMenuItem: return "Sort Descending";
                case RadGridStringId.ClearSortingMenuItem: return "Clear Sorting";
                case RadGridStringId.FilterFunctionContains: return "Contains";
                case RadGridStringId.FilterFunctionEqualTo: return "Equals";
                case RadGridStringId.FilterFunctionNotEqualTo: return "Not equal to";
                case RadGridStringId.AddNewRowString: return "Click here to add a new row";
                case RadGridStringId.CutMenuItem: return "Cut";
                case RadGridStringId.HideMenuItem: return "Hide Column";
                case RadGridStringId.BestFitMenuItem: return "Best Fit";
                // Only these sixteen ids have text here, and any other id gives an empty string,
                // whereas the library's grid provider has text for many more grid strings.
                default: return string.Empty;
            }
        }
    }
}
