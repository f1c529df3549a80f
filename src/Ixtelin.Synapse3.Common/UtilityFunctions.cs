using System;

namespace Ixtelin.Synapse3.Common
{
    /// <summary>
    /// Functions shared across the application.
    /// </summary>
    public static class UtilityFunctions
    {
        /// <summary>
        /// Raised with the new theme when the theme changes.
        /// </summary>
        public static event Action<SynapseUiTheme> ThemeChange;

        /// <summary>
        /// Called by the host's theme switch: raises ThemeChange with the new theme.
        /// </summary>
        public static void ChangeTheme(SynapseUiTheme theme)
        {
            ThemeChange?.Invoke(theme);
        }
    }
}
