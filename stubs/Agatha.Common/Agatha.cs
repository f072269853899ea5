// Stand-in for the Agatha request/response library's error description (not served by NuGet):
// only the two types that the error event arguments carry.
namespace Agatha.Common
{
    public class ExceptionInfo
    {
    }

    public enum ExceptionType
    {
        Unknown
    }
}
