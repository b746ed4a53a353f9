namespace QuadeNix.Properties
{
    /// <summary>
    /// User settings of the database connection, the licence key and the address service. A first
    /// start has none saved: Polacz then picks the default SQLite file.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TypPolaczenia_MSSQL
        {
            get { return ((bool)(this["TypPolaczenia_MSSQL"])); }
            set { this["TypPolaczenia_MSSQL"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool TypPolaczenia_SQLITE
        {
            get { return ((bool)(this["TypPolaczenia_SQLITE"])); }
            set { this["TypPolaczenia_SQLITE"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SQLITE_PlikBazy
        {
            get { return ((string)(this["SQLITE_PlikBazy"])); }
            set { this["SQLITE_PlikBazy"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MSSQL_AdresSerwera
        {
            get { return ((string)(this["MSSQL_AdresSerwera"])); }
            set { this["MSSQL_AdresSerwera"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MSSQL_NazwaUzytkownika
        {
            get { return ((string)(this["MSSQL_NazwaUzytkownika"])); }
            set { this["MSSQL_NazwaUzytkownika"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MSSQL_Haslo
        {
            get { return ((string)(this["MSSQL_Haslo"])); }
            set { this["MSSQL_Haslo"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MSSQL_BazaDanych
        {
            get { return ((string)(this["MSSQL_BazaDanych"])); }
            set { this["MSSQL_BazaDanych"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Licencja_AktywnyKlucz
        {
            get { return ((string)(this["Licencja_AktywnyKlucz"])); }
            set { this["Licencja_AktywnyKlucz"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://nominatim.openstreetmap.org/search")]
        public string Geokodowanie_AdresUslugi
        {
            get { return ((string)(this["Geokodowanie_AdresUslugi"])); }
            set { this["Geokodowanie_AdresUslugi"] = value; }
        }
    }
}
