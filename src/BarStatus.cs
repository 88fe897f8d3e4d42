/// <summary>
/// A three-state status value: Success, Error or Load.
/// </summary>
public enum BarStatus
{
	Success,
	Error,
	Load
}
