// Stand-in for the host driver framework's extension-device base (Crestron.RAD.DeviceTypes.ExtensionDevice.AExtensionDevice):
// the base class of a driver the host loads. It keeps the driver's user attributes, its property values
// (set pending, visible in PropertyValues after Commit) and raises UiDefinitionChanged, all in memory,
// and offers the entry points the host calls (initialise, user attributes, connect, UI definition,
// property change, command, programmable operations and events, dispose).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Crestron.RAD.Common.Attributes.Programming;
using Crestron.RAD.Common.BasicDriver;
using Crestron.RAD.Common.Enums;
using Crestron.RAD.Common.Interfaces.ExtensionDevice;
using Crestron.RAD.Common.Transports;

namespace Crestron.RAD.DeviceTypes.ExtensionDevice
{
    public abstract class AExtensionDevice : IDisposable
    {
        private readonly object sync = new object();
        private readonly List<UserAttribute> userAttributes = new List<UserAttribute>();
        private readonly Dictionary<string, object> pendingValues = new Dictionary<string, object>();
        private readonly Dictionary<string, object> committedValues = new Dictionary<string, object>();

        protected ISerialTransport ConnectionTransport { get; set; }

        protected ABaseDriverProtocol DeviceProtocol { get; set; }

        protected object DriverData { get; private set; }

        protected bool Connected { get; set; }

        /// <summary>The user attributes the driver declared, in the order they were added.</summary>
        public IReadOnlyList<UserAttribute> UserAttributes
        {
            get
            {
                lock (sync)
                {
                    return userAttributes.ToArray();
                }
            }
        }

        /// <summary>The committed property values: what the host shows.</summary>
        public IReadOnlyDictionary<string, object> PropertyValues
        {
            get
            {
                lock (sync)
                {
                    return new ReadOnlyDictionary<string, object>(new Dictionary<string, object>(committedValues));
                }
            }
        }

        public event EventHandler UiDefinitionChanged;

        #region Driver side

        protected virtual void Init()
        {
        }

        public virtual void Connect()
        {
            Connected = true;
        }

        public virtual void Dispose()
        {
            DeviceProtocol?.Dispose();
        }

        protected void AddUserAttribute(UserAttributeType type, string id, string label, string description, bool persistent,
            UserAttributeRequiredForConnectionType required, UserAttributeDataType dataType, string defaultValue)
        {
            var attribute = new UserAttribute(type, id, label, description, persistent, required, dataType, defaultValue);

            lock (sync)
            {
                int index = userAttributes.FindIndex(a => a.Id == id);

                if (index >= 0)
                    userAttributes[index] = attribute;
                else
                    userAttributes.Add(attribute);
            }
        }

        protected void RemoveUserAttribute(string id)
        {
            lock (sync)
            {
                userAttributes.RemoveAll(a => a.Id == id);
            }
        }

        protected void SetPropertyValue(string key, object value)
        {
            lock (sync)
            {
                pendingValues[key] = value;
            }
        }

        protected void Commit()
        {
            lock (sync)
            {
                foreach (KeyValuePair<string, object> pending in pendingValues)
                    committedValues[pending.Key] = pending.Value;

                pendingValues.Clear();
            }
        }

        protected abstract string GetUiDefinition(string uiFolderPath);

        protected void RaiseUiDefinitionChangedEvent()
        {
            UiDefinitionChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual IOperationResult SetDriverPropertyValue<T>(string propertyKey, T value)
        {
            return new OperationResult(OperationResultCode.Error, "unknown property");
        }

        protected virtual IOperationResult SetDriverPropertyValue<T>(string objectId, string propertyKey, T value)
        {
            return new OperationResult(OperationResultCode.Error, "unknown property");
        }

        protected virtual IOperationResult DoCommand(string command, string[] parameters)
        {
            return new OperationResult(OperationResultCode.Success);
        }

        #endregion

        #region Host entry points

        public void Initialize(object driverData = null)
        {
            DriverData = driverData;

            Init();
        }

        public virtual void SetUserAttribute(string id, string value)
        {
            DeviceProtocol?.SetUserAttribute(id, value);
        }

        public void SetUserAttribute(string id, bool value)
        {
            DeviceProtocol?.SetUserAttribute(id, value);
        }

        public void SetUserAttribute(string id, ushort value)
        {
            DeviceProtocol?.SetUserAttribute(id, value);
        }

        public string ReadUiDefinition(string uiFolderPath = "")
        {
            return GetUiDefinition(uiFolderPath);
        }

        public IOperationResult ChangePropertyValue<T>(string key, T value)
        {
            return SetDriverPropertyValue(key, value);
        }

        public IOperationResult ChangeObjectPropertyValue<T>(string objectId, string key, T value)
        {
            return SetDriverPropertyValue(objectId, key, value);
        }

        public IOperationResult SendCommand(string command, params string[] parameters)
        {
            return DoCommand(command, parameters ?? new string[0]);
        }

        /// <summary>
        /// Runs the public method marked [ProgrammableOperation(displayName)], converting each string argument
        /// to its parameter's type (invariant culture). Returns what the method returns (null for void).
        /// </summary>
        public object RunProgrammableOperation(string displayName, params string[] args)
        {
            args = args ?? new string[0];

            MethodInfo method = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.GetCustomAttribute<ProgrammableOperationAttribute>()?.Name == displayName);

            if (method == null)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "No programmable operation named '{0}'", displayName), nameof(displayName));

            ParameterInfo[] parameters = method.GetParameters();

            if (args.Length > parameters.Length || args.Length < parameters.Count(p => !p.HasDefaultValue))
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "Programmable operation '{0}' takes {1} argument(s), {2} given", displayName, parameters.Length, args.Length), nameof(args));

            var values = new object[parameters.Length];

            for (int i = 0; i < parameters.Length; i++)
                values[i] = i < args.Length ? ConvertArgument(args[i], parameters[i]) : parameters[i].DefaultValue;

            try
            {
                return method.Invoke(this, values);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Subscribes to every event marked [ProgrammableEvent]: when one fires, raised is called with the attribute's name.
        /// </summary>
        public void SubscribeProgrammableEvents(Action<string> raised)
        {
            if (raised == null)
                throw new ArgumentNullException(nameof(raised));

            foreach (EventInfo eventInfo in GetType().GetEvents(BindingFlags.Public | BindingFlags.Instance))
            {
                ProgrammableEventAttribute attribute = eventInfo.GetCustomAttribute<ProgrammableEventAttribute>();

                if (attribute == null)
                    continue;

                MethodInfo invoke = eventInfo.EventHandlerType.GetMethod("Invoke");
                ParameterExpression[] handlerParameters = invoke.GetParameters()
                    .Select(p => Expression.Parameter(p.ParameterType, p.Name))
                    .ToArray();

                Expression body = Expression.Invoke(Expression.Constant(raised), Expression.Constant(attribute.Name));

                if (invoke.ReturnType != typeof(void))
                    body = Expression.Block(body, Expression.Default(invoke.ReturnType));

                Delegate handler = Expression.Lambda(eventInfo.EventHandlerType, body, handlerParameters).Compile();

                eventInfo.AddEventHandler(this, handler);
            }
        }

        private static object ConvertArgument(string arg, ParameterInfo parameter)
        {
            Type type = parameter.ParameterType;

            try
            {
                if (type == typeof(string))
                    return arg;

                if (type == typeof(int))
                    return int.Parse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture);

                if (type == typeof(bool))
                {
                    if (arg == "1")
                        return true;
                    if (arg == "0")
                        return false;
                    return bool.Parse(arg);
                }

                return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException || ex is ArgumentNullException)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "Argument '{0}' for parameter '{1}' is not a valid {2}", arg, parameter.Name, type.Name), parameter.Name, ex);
            }
        }

        #endregion
    }

    public class UserAttribute
    {
        public UserAttribute(UserAttributeType type, string id, string label, string description, bool persistent,
            UserAttributeRequiredForConnectionType requiredForConnection, UserAttributeDataType dataType, string defaultValue)
        {
            Type = type;
            Id = id;
            Label = label;
            Description = description;
            Persistent = persistent;
            RequiredForConnection = requiredForConnection;
            DataType = dataType;
            DefaultValue = defaultValue;
        }

        public UserAttributeType Type { get; }

        public string Id { get; }

        public string Label { get; }

        public string Description { get; }

        public bool Persistent { get; }

        public UserAttributeRequiredForConnectionType RequiredForConnection { get; }

        public UserAttributeDataType DataType { get; }

        public string DefaultValue { get; }
    }
}
