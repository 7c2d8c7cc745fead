namespace Profile.Model
{
    /// <summary>
    /// Copies settings between the application settings and where they are kept; false on failure.
    /// </summary>
    internal interface ISettingsManager
    {
        bool SaveSettings();

        bool LoadSettings();
    }
}
