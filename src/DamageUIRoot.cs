/// <summary>
/// Forwards Finish calls to the ShowDamage assigned in Root.
/// </summary>
public class DamageUIRoot : UnityEngine.MonoBehaviour
{
	public ShowDamage Root;
	public void Finish ()
	{
		Root.Finish ();
	}
}
