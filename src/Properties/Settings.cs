namespace SkySonde_Processor.Properties {
    
    // Under Mono, Save writes an empty value for every setting not set in this session, and the next session reads
    // "" for those strings (mlsDataServer then names no server); setting each one to itself before saving has
    // every value written.
    internal sealed partial class Settings {
        
        public Settings() {
            this.SettingsSaving += (sender, e) => {
                foreach (global::System.Configuration.SettingsProperty property in this.Properties)
                    this[property.Name] = this[property.Name];
            };
        }
    }
}
