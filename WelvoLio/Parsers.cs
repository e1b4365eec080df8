/*
 * Turns JSON into the program's model types. ParseVersion and ParseLocations read raw strings.
 * ParseDevices walks the Devices members of an already-parsed object and hands each one to
 * ParseDevice, which fills a Device and passes the nested DriverInformation and UserAttributes to
 * helpers that use reflection to match JSON names to C# property names. Json.NET's "$id" and
 * "$type" metadata entries are skipped at both levels. The public methods catch every exception,
 * print it to the Crestron console, and return an empty string or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using Crestron.SimplSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;

namespace WelvoLio
{
    public class Parsers
    {
        public static string ParseVersion(string result)
        {
            string version = String.Empty;

            try
            {
                // Leading spaces are trimmed before parsing. If the "version" key is missing, the
                // indexer yields null and ToString throws; that exception is caught, so the result
                // stays String.Empty.
                JObject response = JObject.Parse(result.TrimStart(' '));
                version = response["version"].ToString();
            }
            catch (Exception e) { CrestronConsole.PrintLine(String.Format("Exception occurred in {0}: {1}", "ParseVersion", e)); }

            return version;
        }

        public static Locations ParseLocations(string filestring)
        {
            try
            {
                // Malformed input falls through to the catch, so the caller gets null.
                return JsonConvert.DeserializeObject<Locations>(filestring);
            }
            catch (Exception e) { CrestronConsole.PrintLine("Error in LC Core Parsing -- {0}", e.Message); }

            return null;
        }

        public static List<Device> ParseDevices(dynamic obj)
        {
            try
            {
                List<Device> devices = new List<Device>();

                // Devices is enumerated as name/value pairs, where each name is a device key.
                foreach (var entry in obj.Devices)
                {
                    string devicename = entry.Name;
                    JToken device = entry.Value;
                    if ((devicename != "$id") && (devicename != "$type"))
                        ParseDevice(device, ref devices);

                }
                // An exception in any device discards the devices already collected, so the caller
                // gets null rather than a partial list.
                return devices;
            }
            catch (Exception e)
            { CrestronConsole.PrintLine("Error in LC Core Parsing -- {0}", e.Message); }

            return null;
        }

        private static void ParseDevice(dynamic device, ref List<Device> devices)
        {
            Device deviceObj = new Device();

            // Names not handled by the switch are ignored, so a device with none of them is still
            // added with default field values.
            foreach (var dev in device)
            {
                string devname = dev.Name;
                JToken devvalue = dev.Value;

                if((devname != "$id") && (devname != "$type"))
                {
                    switch (devname)
                    {
                        case "UserAttributes":
                            ParseUserAttributes(devvalue, ref deviceObj); break;
                        case "Name": deviceObj.Name = (string)devvalue; break;
                        case "Make": deviceObj.Make = (string)devvalue; break;
                        case "Model": deviceObj.Model = (string)devvalue; break;
                        // The int casts throw on null or non-numeric values, and that aborts the
                        // whole ParseDevices call.
                        case "Id": deviceObj.Id = (int)devvalue; break;
                        case "RoomId": deviceObj.RoomId = (int)devvalue; break;
                        case "DriverInformation":
                            ParseDriverInformation(devvalue, ref deviceObj); break;
                        default: break;
                    }
                }
            }

            devices.Add(deviceObj);
        }

        private static void ParseDriverInformation(dynamic driverInfo, ref Device device)
        {
            Device.DriverInfo info = new Device.DriverInfo();
            var info_type = typeof(Device.DriverInfo);

            foreach ( var dinfo in driverInfo)
            {
                // GetProperty matches names exactly and is case-sensitive, so a JSON name with no
                // matching property is skipped.
                PropertyInfo propertyInfo = info_type.GetProperty(dinfo.Name);

                if(propertyInfo != null)
                {
                    if (ExtensionMethods.IsNullOrEmpty((JToken)dinfo.Value))
                        propertyInfo.SetValue(info, null, null);
                    else if (propertyInfo.PropertyType == typeof(bool))
                        propertyInfo.SetValue(info, (bool)dinfo.Value);
                    else
                        propertyInfo.SetValue(info, (string)dinfo.Value);
                }
            }

            device.DriverInformation = info;
        }

        private static void ParseUserAttributes(dynamic attributes, ref Device device)
        {
            List<Device.UserAttribute> user_attributes = new List<Device.UserAttribute>();

            // Each element of the attributes array becomes one UserAttribute, even if none of its
            // names match a property.
            foreach (var attr in attributes)
            {
                Device.UserAttribute ua = new Device.UserAttribute();
                var ua_type = typeof(Device.UserAttribute);

                foreach (var prop in attr)
                {
                    PropertyInfo propertyInfo = ua_type.GetProperty(prop.Name);

                    if( propertyInfo != null)
                    {
                        if (ExtensionMethods.IsNullOrEmpty((JToken)prop.Value))
                            propertyInfo.SetValue(ua, null, null);
                        else if (propertyInfo.PropertyType == typeof(bool))
                            propertyInfo.SetValue(ua, (bool)prop.Value);
                        else if (propertyInfo.PropertyType == typeof(string))
                            propertyInfo.SetValue(ua, (string)prop.Value);
                        else if (propertyInfo.PropertyType == typeof(int))
                            propertyInfo.SetValue(ua, (int)prop.Value);
                    }
                }

                user_attributes.Add(ua);
            }
            device.UserAttributes = user_attributes;
        }
    }
}
