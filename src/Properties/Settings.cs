namespace SkySonde_Processor.Properties {
    
    
    internal sealed partial class Settings {
        
        public Settings() {
            // Under Mono a setting still at its default value is saved as an empty value, which
            // the next start then reads back (an empty MLS server name, no investigators). Setting
            // each value to itself before a save makes every one of them saved as it stands.
            this.SettingsSaving += (sender, e) => {
                foreach (global::System.Configuration.SettingsProperty property in this.Properties)
                    this[property.Name] = this[property.Name];
            };
        }
    }
}
