namespace Revolve.ApiModels
{
	/// <summary>
	/// Core.Utility.Singleton under the name the API callers use.
	/// </summary>
	public class Singleton<T> : Core.Utility.Singleton<T> where T : new()
	{
	}
}
