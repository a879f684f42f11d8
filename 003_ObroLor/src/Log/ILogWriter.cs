/*
 * Writes one log line tagged with a class and a method.
 */
namespace ObroLor.Log
{
    interface ILogWriter
    {
        void AddLog(string className, string methodName, string message);
    }
}
