// Stand-in for the maker's debugger library (LC.Debugger.LCDebugger): the debugger and debug-context
// interfaces (their members are unknown and nothing calls any) and the console debugger with its level.
namespace LC.Debugger.LCDebugger
{
    public interface IDebugger
    {
    }

    public interface IDebugContext
    {
    }

    public class CrestronConsoleDebugger : IDebugger
    {
        public int MaximumLevel { get; set; }
    }
}
