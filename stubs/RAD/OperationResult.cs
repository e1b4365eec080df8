// Stand-in for the host driver framework's operation results (Crestron.RAD.Common.Interfaces.ExtensionDevice):
// what a driver answers to a property change or a command.
namespace Crestron.RAD.Common.Interfaces.ExtensionDevice
{
    public enum OperationResultCode
    {
        Success,
        Error
    }

    public interface IOperationResult
    {
        OperationResultCode ResultCode { get; }

        string UserMessage { get; }
    }

    public class OperationResult : IOperationResult
    {
        public OperationResult(OperationResultCode code) : this(code, string.Empty)
        {
        }

        public OperationResult(OperationResultCode code, string message)
        {
            ResultCode = code;
            UserMessage = message;
        }

        public OperationResultCode ResultCode { get; }

        public string UserMessage { get; }
    }
}
