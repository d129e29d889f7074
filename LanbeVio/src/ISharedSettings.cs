namespace LanbeVio
{
    /// <summary>
    /// The application settings that the options panels show and save (CICSAppConfig).
    /// </summary>
    public interface ISharedSettings
    {
        string Language { get; set; }
        int MainWindowWidth { get; set; }
        int MainWindowHeight { get; set; }
        bool StartFullscreen { get; set; }
        bool ReadAppConfig();
        bool WriteAppConfig();
    }
}
