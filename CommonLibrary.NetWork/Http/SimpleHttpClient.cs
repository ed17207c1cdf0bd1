/*
 * Declares a public HTTP client class that has no members or behavior.
 */
namespace CommonLibrary.NetWork.Http
{
    public class SimpleHttpClient
    {
    }
}
