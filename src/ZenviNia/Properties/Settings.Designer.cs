using System.Configuration;

namespace ZenviNia.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.2.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)global::System.Configuration.SettingsBase.Synchronized(new Settings());

		public Settings()
		{
		}

		public static Settings Instance
		{
			get
			{
				return global::ZenviNia.Properties.Settings.defaultInstance;
			}
		}

		[global::System.Configuration.ApplicationScopedSetting]
		[global::System.Diagnostics.DebuggerNonUserCode]
		[global::System.Configuration.SpecialSetting(SpecialSetting.WebServiceUrl)]
		[global::System.Configuration.DefaultSettingValue("http://203.0.113.10/Service/Service1.asmx")]
		public string ssiRhinoSTRAND7_GARVATEC_Service1
		{
			get
			{
				return (string)this[EmbeddedStringTable.LookupString(26504)];
			}
		}
	}
}
