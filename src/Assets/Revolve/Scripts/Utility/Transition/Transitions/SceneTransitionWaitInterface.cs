/*
 * The contract for a loading screen during a scene change: start, progress updates and end.
 */
namespace Assets.Revolve.Scripts.Utility.Transition.Transitions
{
	/// <summary>
	/// シーン遷移中のローディング画面
	/// </summary>
	public interface SceneTransitionWaitInterface
	{
		void UpdateProgress(float value);

		void WaitStart();

		void WaitEnd();
	}
}
