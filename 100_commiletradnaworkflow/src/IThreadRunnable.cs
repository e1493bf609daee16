/// <summary>
/// Unit of work with one parameterless Run method, handed to the runners and timers.
/// </summary>
public interface IThreadRunnable
{
	void Run();
}
