/*
 * Holds per-user settings: the saved sign-in name and password, three sizes of the planning form
 * and the last value used by a report's parameters. Each property reads and writes the settings
 * indexer under its own name, and the attribute supplies the value used until one is stored.
 * ApplicationSettingsBase writes changed values to user.config only when Save is called on the
 * instance.
 */
namespace Personaleinsatzplaner.Properties
{
    /// <summary>The user's local settings (user scope, kept in user.config).</summary>
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance, wrapped by Synchronized for access from several threads;
        /// Program.ConfigLocal returns it.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The empty default means no user name has been stored yet.
        /// </summary>
        [global::System.Configuration.UserScopedSetting, global::System.Configuration.DefaultSettingValue("")]
        public string BenutzerGespeichert { get => (string)this[nameof(BenutzerGespeichert)]; set => this[nameof(BenutzerGespeichert)] = value; }

        [global::System.Configuration.UserScopedSetting, global::System.Configuration.DefaultSettingValue("")]
        public string BenutzerPasswortGespeichert { get => (string)this[nameof(BenutzerPasswortGespeichert)]; set => this[nameof(BenutzerPasswortGespeichert)] = value; }

        /// <summary>
        /// Until a value is stored, these three sizes start at 200, 18 and 174.
        /// </summary>
        [global::System.Configuration.UserScopedSetting, global::System.Configuration.DefaultSettingValue("200")]
        public int FormEinsatzplanung_LeftFrameWidth { get => (int)this[nameof(FormEinsatzplanung_LeftFrameWidth)]; set => this[nameof(FormEinsatzplanung_LeftFrameWidth)] = value; }

        [global::System.Configuration.UserScopedSetting, global::System.Configuration.DefaultSettingValue("18")]
        public int FormEinsatzplanung_VorlagenHeight { get => (int)this[nameof(FormEinsatzplanung_VorlagenHeight)]; set => this[nameof(FormEinsatzplanung_VorlagenHeight)] = value; }

        [global::System.Configuration.UserScopedSetting, global::System.Configuration.DefaultSettingValue("174")]
        public int FormEinsatzplanung_InfoboxHeight { get => (int)this[nameof(FormEinsatzplanung_InfoboxHeight)]; set => this[nameof(FormEinsatzplanung_InfoboxHeight)] = value; }

        /// <summary>
        /// Kept as a string; empty until a value is stored.
        /// </summary>
        [global::System.Configuration.UserScopedSetting, global::System.Configuration.DefaultSettingValue("")]
        public string ParamAuswertungAbteilungsumsatzplanZuletzt { get => (string)this[nameof(ParamAuswertungAbteilungsumsatzplanZuletzt)]; set => this[nameof(ParamAuswertungAbteilungsumsatzplanZuletzt)] = value; }
    }
}
