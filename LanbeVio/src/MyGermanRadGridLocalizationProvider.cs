using Telerik.WinControls.UI.Localization;

namespace LanbeVio
{
    /// <summary>
    /// German texts of the grids' own menus and prompts, used when the program runs in German.
    /// Ids without a German text here keep the grid's default text.
    /// </summary>
    public class MyGermanRadGridLocalizationProvider : RadGridLocalizationProvider
    {
        public override string GetLocalizedString(string id)
        {
            switch (id)
            {
                case RadGridStringId.CopyMenuItem: return "Kopieren";
                case RadGridStringId.PasteMenuItem: return "Einfügen";
                case RadGridStringId.CutMenuItem: return "Ausschneiden";
                case RadGridStringId.DeleteRowMenuItem: return "Zeile löschen";
                case RadGridStringId.SortAscendingMenuItem: return "Aufsteigend sortieren";
                case RadGridStringId.SortDescendingMenuItem: return "Absteigend sortieren";
                case RadGridStringId.ClearSortingMenuItem: return "Sortierung aufheben";
                case RadGridStringId.HideMenuItem: return "Spalte ausblenden";
                case RadGridStringId.BestFitMenuItem: return "Optimale Breite";
                case RadGridStringId.NoDataText: return "Keine Daten";
                default: return base.GetLocalizedString(id);
            }
        }
    }
}
