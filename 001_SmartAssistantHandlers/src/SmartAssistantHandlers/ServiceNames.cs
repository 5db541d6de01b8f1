/*
 * Holds two named error loggers, created once on first use, for the smart assistant service and
 * its request processors.
 */
using EventAttachments;
using ErrorReporter = MessengerBotCommon.ErrorReporter;

namespace SmartAssistantHandlers
{
    internal static class ServiceNames
    {
        public static readonly ErrorLogger Diagnostics2 = ErrorReporter.GetLogger("SmartAssistantService");
        public static readonly ErrorLogger RequestProcessorDiagnostics = ErrorReporter.GetLogger("SmartAssistantRequestProcessor");
    }
}
