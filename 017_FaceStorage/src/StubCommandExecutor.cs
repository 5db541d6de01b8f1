namespace FaceStorage
{
	/// <summary>
	/// Adds no members; all behaviour comes from the base executor.
	/// </summary>
	internal class StubCommandExecutor : FaceCommandExecutorBase
	{
	}
}
