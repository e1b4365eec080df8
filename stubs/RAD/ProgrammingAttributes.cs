// Stand-in for the host driver framework's programming attributes (Crestron.RAD.Common.Attributes.Programming):
// they mark a driver's programmable operations and events and describe operation parameters.
// AExtensionDevice.RunProgrammableOperation / SubscribeProgrammableEvents find members by them.
using System;

namespace Crestron.RAD.Common.Attributes.Programming
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ProgrammableOperationAttribute : Attribute
    {
        public ProgrammableOperationAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Event, AllowMultiple = false)]
    public sealed class ProgrammableEventAttribute : Attribute
    {
        public ProgrammableEventAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DisplayAttribute : Attribute
    {
        public DisplayAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class MinAttribute : Attribute
    {
        public MinAttribute(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class MaxAttribute : Attribute
    {
        public MaxAttribute(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
