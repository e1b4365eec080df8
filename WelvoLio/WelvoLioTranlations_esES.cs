/*
 * Builds the es-ES table the same way, adding key and text pairs in the constructor, with several
 * keys and values produced by StringDecryptor.Decrypt. Nothing ties its key set to the en-US
 * table's, so a key missing here throws KeyNotFoundException through the indexer, while
 * TryGetValue returns false instead.
 */
namespace WelvoLio
{
	public class WelvoLioTranlations_esES : WelvoLioCultureBase
	{
		public WelvoLioTranlations_esES()
		{
// The same Add rule holds here: a repeated key, literal or decrypted, throws ArgumentException and
// the constructor does not finish.
Add("Discovery Database", "Discovery Database");
Add(StringDecryptor.Decrypt("scEq3KeoChizyDXboQ=="), StringDecryptor.Decrypt("kc0vxau+DAq80jOVorgADLSEONDkoabTu8E9"));
Add("Documentation", "Documentation");
Add("Choose_Hardware_Description", "Choose_Hardware_Description");
Add("Hardware", "Hardware");
Add("Choose_Hardware_Title", "Choose_Hardware_Title");
Add(StringDecryptor.Decrypt("jMEv+aWvABI="), StringDecryptor.Decrypt("hmfx"));
// The value Name is returned as plain text and is not resolved through the Name entry.
Add(StringDecryptor.Decrypt("s80uxrC4FhuixS7braMC"), "Name");
// The value is returned exactly as spelled, not derived from the key.
Add("Password_Description", "Password_Derscription");
Add(StringDecryptor.Decrypt("ocEkwYGjEQys6z7Gp7gXG7HoPdehoQ=="), StringDecryptor.Decrypt("lssywbasFhsWFT2VoKhFC6bRPcetokUfo8Uyz6WpBA=="));
Add(StringDecryptor.Decrypt("p8Ev0LA="), "Hardware_Version_Description");
Add("Hardware_Version_Name", "Hardware_Version_Name");
Add("Hardware_Version_Title", "Hardware_Version_Title");
Add("API_Version_Description", "API_Version_Description");
Add("API_Version_Name", "API_Version_Name");
Add(StringDecryptor.Decrypt("ucs72rG5"), "API_Version_Title");
Add("Connection_Description", "Connection_Description");
Add("Connection_Name", StringDecryptor.Decrypt("kNco1KCi"));
// Connection and Connection_Name are separate keys with different values.
Add("Connection", "Connection");
Add("Connection_Title", "Connection_Title");
Add("Email_Description", StringDecryptor.Decrypt("ncUu0bOsFxuxwT7Ao6gLH7fIOeanvwwOoc0z2w=="));
Add(StringDecryptor.Decrypt("ncUu0bOsFxuGwSjBraMCDYHBJME="), "Email_Name");
Add(StringDecryptor.Decrypt("ncUuwqW/ADyg0Cjaqg=="), "LicenseKey_Description");
Add("LicenseKey_Name", "LicenseKey_Name");
Add("LicenseKey_Title", "License_Title");
Add("Username_Description", "Username_Description");
Add("Username_Name", "Username_Name");
Add("Username_Title", "Username_Title");
Add("IP_Address_Description", "IP_Address_Description");
Add(StringDecryptor.Decrypt("mc0/0KquADyg0Cjaqg=="), "IP_Address_Name");
Add("IP_Address_Title", "IP_Address_Title");
Add("Enable_CP4R_Feedback_Description", "Enable_CP4R_Feedback_Description");
Add("Enable_CP4R_Feedback_Name", StringDecryptor.Decrypt("lssy062qEAy0xzV2d6NFGrCEMNynqAsdvMU="));
Add("Loading", StringDecryptor.Decrypt("hcsulaKsExGn"));
Add("APIPassword_Name", "APIPassword");
Add("API_type_Name", "API_type");
Add("DDB_Filter", "DDB_Filter");
Add("DDB_Search_Count", "DDB_Search_Count");
Add("Plugin_Details", StringDecryptor.Decrypt("lssy0bGuERGnhD3WsKQTH7HL"));
// Decrypted keys such as this one pair with literal values that match other keys' names, and those
// values are shown unchanged.
Add(StringDecryptor.Decrypt("oNQ41LCoIiuc"), "Refresh");
Add(StringDecryptor.Decrypt("kMoo0LY="), "For_Support_Contact");
Add(StringDecryptor.Decrypt("l+AZ95GK"), StringDecryptor.Decrypt("lssy062qEAy0xzV2d6NFGrCEPdanqBYR"));
Add(StringDecryptor.Decrypt("lssy062qEAy00DXaqg=="), "Version_lab");
Add("For_Plugin_Support_Contact_Support_at", "For_Plugin_Support_Contact_Support_at");
Add("Go_to_Partner_Central", "Go_to_Partner_Central");
Add(StringDecryptor.Decrypt("p8Ev0LCJFxejwS72paMGG7noPdehoQ=="), "Plugin_Updated_Please_Restart_Systems");
Add(StringDecryptor.Decrypt("p8Ev0LCJFxejwS7ltqIGG7DAENSmqAk="), "Plugin_Version");
Add("Hardware_Information", StringDecryptor.Decrypt("lssy062/CB+n"));
Add(StringDecryptor.Decrypt("mc1/9KemXL47yL/dmuqNQFVHQDK6"), "Group");
Add(StringDecryptor.Decrypt("hdYz0bGuETe7wjPhobUR"), StringDecryptor.Decrypt("mc0/0KquDB/11jnSrb4RDLTAPZWsohw="));
// Name is the last entry, so any earlier decrypted key equal to Name would already have made Add
// throw.
Add("Name", "Name");
		}
	}
}
