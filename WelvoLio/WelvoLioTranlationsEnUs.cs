/*
 * Builds the en-US lookup table by adding key and display-text pairs in the constructor, with some
 * keys and values produced by StringDecryptor.Decrypt when each instance is built. Many pairs map
 * a key to itself, so a lookup of such a key shows the key text. LastModifiedTime is not set here
 * and keeps its default until a caller assigns it.
 */
namespace WelvoLio
{
	/// <summary>
	/// Key comparison is the Dictionary default, ordinal and case-sensitive, so lookups must match
	/// each key's exact case.
	/// </summary>
	public  class WelvoLioTranlationsEnUs : WelvoLioCultureBase
	{
		public WelvoLioTranlationsEnUs()
		{
// Dictionary.Add throws ArgumentException on a key already present. Every key below, decrypted
// ones included, must therefore be distinct, or constructing the table fails.
Add(StringDecryptor.Decrypt("mecf+omAKjCX4RD6kw=="), StringDecryptor.Decrypt("mecf+omAKjCX4RD6kw=="));
Add("Documentation", StringDecryptor.Decrypt("kcEq3KeoRRG7yDXboQ=="));
Add(StringDecryptor.Decrypt("scEq3KeoChizyDXboQ=="), "Choose_Hardware_Description");
Add("Choose_Hardware_Name", "Choose_Hardware_Name");
Add("Choose_Hardware_Title", "Choose_Hardware_Title");
Add("Group", StringDecryptor.Decrypt("hcUvxrOiFxo="));
Add("Name", "Name");
Add(StringDecryptor.Decrypt("jMEv+aWvABI="), StringDecryptor.Decrypt("jMEv"));
// A value that is itself another key's name, such as Password_Name, is shown as written and is not
// looked up again.
Add(StringDecryptor.Decrypt("s80uxrC4FhuixS7braMC"), "Password_Name");
Add("Hardware_Version_Description", "Hardware_Version_Description");
Add(StringDecryptor.Decrypt("ocEkwYGjEQys6z7Gp7gXG7HoPdehoQ=="), "Hardware_Version_Name");
Add(StringDecryptor.Decrypt("p8Ev0LA="), "Hardware_Version_Title");
Add("API_Version_Description", StringDecryptor.Decrypt("kc0vxaisHF66ynzdq6AAXqXFO9A="));
Add("API_Version_Name", "API_Version_Name");
Add("API_Version_Title", "API_Version_Title");
Add("Connection_Description", "Connection_Description");
Add(StringDecryptor.Decrypt("ucs72rG5"), StringDecryptor.Decrypt("mcs7lYu4EQ=="));
Add("Connection_Title", "Connection_Title");
Add("Error", StringDecryptor.Decrypt("hsUq0OSDAAn16DXWoaMGG/XvOcw="));
Add("Email_Description", "Email_Description");
Add(StringDecryptor.Decrypt("lssyxquhADu7xT7ZoQ=="), StringDecryptor.Decrypt("lssyxquhAF6Qyj3XqKg="));
Add("Email_Title", "Email_Title");
Add("LicenseKey_Description", "LicenseKey_Description");
Add("LicenseKey_Name", "LicenseKey_Name");
Add("LicenseKey_Title", "License_Title");
Add("Username_Description", "Username_Description");
Add(StringDecryptor.Decrypt("ncUu0bOsFxuGwSjBraMCDYHBJME="), "Username_Name");
Add(StringDecryptor.Decrypt("ncUuwqW/ADyg0Cjaqg=="), StringDecryptor.Decrypt("hsEowa2jAg0="));
Add("IP_Address_Name", "IP_Address_Name");
Add("IP_Address_Title", "IP_Address_Title");
Add("Enable_CP4R_Feedback_Description", "Enable_CP4R_Feedback_Description");
Add("Enable_CP4R_Feedback_Name", "Enable_CP4R_Feedback_Name");
// The value drops the _Name suffix, so a lookup of this key returns APIPassword.
Add("APIPassword_Name", "APIPassword");
Add("API_type_Name", "API_type");
Add("DDB_Filter", StringDecryptor.Decrypt("hsEowa2jAg0="));
Add(StringDecryptor.Decrypt("mc0/0KquADyg0Cjaqg=="), "DDB_Search_Count");
Add("Plugin_Details", "Plugin_Details");
// Activation_Expried1 and Activation_Expired1 differ by spelling, so they are two distinct keys,
// each with its own value.
Add("Activation_Expried1", StringDecryptor.Decrypt("mc0/0KquAF6GwSjBraMCDQ=="));
Add("For_Support_Contact", StringDecryptor.Decrypt("hcg51Leo"));
Add("View_Your_Status", "View_Your_Status");
Add("Version_lab", "Version_lab");
Add("Last_Check_In", "Last_Check_In");
Add("Expires_On", "Expires_On");
Add("Error_Contacting_License_Service", "Error_Contacting_License_Service");
Add("Activation_Expired1", "Activation_Expired1");
Add(StringDecryptor.Decrypt("oNQ41LCoIiuc"), "For_Plugin_Support_Contact_Support_at");
Add(StringDecryptor.Decrypt("kMoo0LY="), "Go_to_Partner_Central");
Add(StringDecryptor.Decrypt("l+AZ95GK"), "Plugin_Updated_Please_Restart_Systems");
Add(StringDecryptor.Decrypt("lssy062qEAy00DXaqg=="), StringDecryptor.Decrypt("hsEowa2jAg0="));
// The value keeps the literal $0 token, and nothing in this table substitutes it.
Add("LcCoreLanServerOpen_Format", "LcCoreLanServerOpen_$0");
Add("OpenFailedErrMessage", "OpenFailedErrMessage");
Add(StringDecryptor.Decrypt("p8Ev0LCJFxejwS72paMGG7noPdehoQ=="), "Discovery Database");
Add(StringDecryptor.Decrypt("p8Ev0LCJFxejwS7ltqIGG7DAENSmqAk="), StringDecryptor.Decrypt("lssy062/CA=="));
// Added as a literal key, so an earlier entry whose decrypted key equals this string would make
// this Add throw.
Add("Choose_Hardware_Description", "Choose_Hardware_Description");
Add(StringDecryptor.Decrypt("mc2/8IdtIO63qK/tbxqMDHTXQPM6"), "Password_Name");
Add(StringDecryptor.Decrypt("hdYz0bGuETe7wjPhobUR"), "Hardware_Version_Name");
// The literal key pairs with a decrypted value here, the reverse of the pattern in the entries
// just before.
Add("Hardware_Version_Title", StringDecryptor.Decrypt("gdY927ehBAq8yzLG"));
Add("Connection_Name", StringDecryptor.Decrypt("kMA1weSBBBCy0T3SoQ=="));
Add("Email_Name", "Email_Name");
Add("Username_Name", "Username_Name");
Add("IP_Address_Description", "IP_Address_Description");
Add("DDB_Search_Count", "DDB_Search_Count");
Add("For_Plugin_Support_Contact_Support_at", "For_Plugin_Support_Contact_Support_at");
Add("Go_to_Partner_Central", "Go_to_Partner_Central");
		}



	}
}
