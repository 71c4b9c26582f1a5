/*
 * The user-visible strings, in plain English, and the UI language.
 */
using System.Globalization;

namespace GalviVia2Strings
{
    /// <summary>
    /// Every string is a const, so it is compiled into the code that uses it, and changing a value
    /// needs that code rebuilt.
    /// </summary>
    public static class MultiLangs
    {
        /// <summary>
        /// Read again on every access, so it follows changes to CultureInfo.CurrentUICulture; for
        /// example, "en-US".
        /// </summary>
        public static string CurLang
        {
            get { return CultureInfo.CurrentUICulture.Name; }
        }

        public const string IDS_MAINWND_TITLE = "ValvoLio";
        /// <summary>
        /// Message text for features the demo version locks.
        /// </summary>
        public const string IDS_DEMO_LOCKED_MSG = "This feature is locked in the demo version.";

        /// <summary>
        /// Each profile has a name and a matching _DESC text. MainViewModel builds a ProfileInfo
        /// from each pair, and builds Dynamic only when the service reports the MI capability.
        /// </summary>
        public const string IDS_PROFILE_DYNAMIC = "Dynamic";
        public const string IDS_PROFILE_DYNAMIC_DESC = "Adjusts the sound to what is playing, automatically.";
        public const string IDS_PROFILE_MOVIE = "Movie";
        public const string IDS_PROFILE_MOVIE_DESC = "Wide, immersive sound with clear dialog for films and shows.";
        public const string IDS_PROFILE_MUSIC = "Music";
        public const string IDS_PROFILE_MUSIC_DESC = "Balanced, detailed sound for your music.";
        public const string IDS_PROFILE_GAME = "Game";
        public const string IDS_PROFILE_GAME_DESC = "Sharp, directional sound that puts you in the game.";
        public const string IDS_PROFILE_VOICE = "Voice";
        public const string IDS_PROFILE_VOICE_DESC = "Clear, natural voices for calls and podcasts.";
        public const string IDS_PROFILE_CUSTOM = "Custom";
        public const string IDS_PROFILE_CUSTOM_DESC = "Your own equalizer and effect settings.";
    }
}
