// Stand-in for the controller SDK's reflection (Crestron.SimplSharp.Reflection.Assembly): gives the assembly of
// the code that asks, as System.Reflection does on a desktop.
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Crestron.SimplSharp.Reflection
{
    public class Assembly
    {
        private readonly System.Reflection.Assembly inner;

        private Assembly(System.Reflection.Assembly inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// The assembly of the method that calls this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Assembly GetExecutingAssembly()
        {
            return new Assembly(System.Reflection.Assembly.GetCallingAssembly());
        }

        public AssemblyName GetName()
        {
            return inner.GetName();
        }
    }
}
