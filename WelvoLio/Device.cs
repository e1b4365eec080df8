/*
 * Plain data model of a device: its id, name, make and model, the room it belongs to, its user
 * attributes and its driver information, with nested types for the last two.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace WelvoLio
{
    public class Device
    {

        public int Id { get; set; }
        public string Name { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public int RoomId { get; set; }   
        /// <summary>
        /// Starts as an empty list, so a new Device has no null attribute list unless one is
        /// assigned.
        /// </summary>
        public List<UserAttribute> UserAttributes { get; set; } = new List<UserAttribute>() ;
        /// <summary>
        /// Has no default value, so it stays null until assigned.
        /// </summary>
        public DriverInfo DriverInformation { get; set; }

        public class DriverInfo 
        {
            public string DriverVersion { get; set; }
            public string DriverGuid { get; set; }
            public string DriverPath { get; set; }
            public string DriverFolderPath { get; set; }
            public bool IsBuiltIn{ get; set; }
        }  

        public class UserAttribute 
        { 
            public string Label { get; set; }
            public string Description { get; set; }
            public string AttributeId { get; set; }
            public string DefaultValue { get; set; }
            public string DefaultValueLabel { get; set; }
            /// <summary>
            /// These numeric fields are stored as given; nothing in this type checks or maps their
            /// values.
            /// </summary>
            public int UserPromptMode { get; set; }
            public int AttributeType { get; set; }
            public int DataType { get; set; }
            public bool RequiresPersistence { get; set; }
            public string PersistedValue { get; set; }    
        }  
    }

}
