namespace Gardalor.ServerUpdate
{
	/// <summary>Outcome of the last server update step.</summary>
	public enum ServerUpdateErrors
	{
		SuccessfullyCompleted = 0,
		ConnectionError,
		DecompressionError,
		InvalidSignatureOfDownloadedFile,
		NoAdministratorRights,
		FileServiceFolderRecording,
		InternalError
	}
}
