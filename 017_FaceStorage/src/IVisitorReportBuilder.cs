/*
 * Declares one operation that turns a visitor report command plus a list of FaceEngineIndex values
 * into a report result.
 */
namespace FaceStorage
{
    /// <summary>Занимается всем, связанным с составлением отчетов</summary>
    public interface IVisitorReportBuilder
    {
        FaceRecognition.Commands.BuildVisitorReportCommandResult BuildVisitorReport(
            FaceRecognition.Commands.BuildVisitorReportCommand command,
            System.Collections.Generic.List<Gardalor.Analysis.PlatformExtensions.FaceEngineIndex> indexes);
    }
}
