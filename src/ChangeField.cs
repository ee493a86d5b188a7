/*
 * Swaps the materials of five scene renderers between a noon set and a night set, with each
 * material assigned in the inspector. Start applies the set for the current state, and Change
 * flips the state and applies it again.
 */
using UnityEngine;

public class ChangeField : MonoBehaviour {
	[SerializeField]
	MeshRenderer _banmen;
	[SerializeField]
	MeshRenderer _bg;
	[SerializeField]
	MeshRenderer _cylinder;
	[SerializeField]
	MeshRenderer _ground;
	[SerializeField]
	MeshRenderer _mahou;
	[SerializeField]
	Material _banmenNight;
	[SerializeField]
	Material _banmenNoon;
	[SerializeField]
	Material _bgNight;
	[SerializeField]
	Material _bgNoon;
	[SerializeField]
	Material _cylinderNight;
	[SerializeField]
	Material _cylinderNoon;
	[SerializeField]
	Material _groundNight;
	[SerializeField]
	Material _groundNoon;
	[SerializeField]
	Material _mahouNight;
	[SerializeField]
	Material _mahouNoon;
	/// <summary>
	/// Starts false, so the first Set call from Start applies the night materials.
	/// </summary>
	bool isNoon;
	// Use this for initialization
	void Start () {
		Set ();
	}
	/// <summary>
	/// フィールドを変更する
	/// </summary>
	public void Change(){
		// Each call alternates the state, so two calls restore the original look.
		isNoon = !isNoon;
		Set ();
	}
	/// <summary>
	/// 日中か夜を調べて処理してくれるやつ
	/// </summary>
	void Set(){
		if(isNoon){//日中
				_banmen.material = _banmenNoon;
				_bg.material = _bgNoon;
				_cylinder.material = _cylinderNoon;
				_ground.material = _groundNoon;
				_mahou.material = _mahouNoon;
		}else{//夜の時
                _banmen.material = _banmenNight;
                _bg.material = _bgNight;
                _cylinder.material = _cylinderNight;
                _ground.material = _groundNight;
                _mahou.material = _mahouNight;
		}
	}
}
