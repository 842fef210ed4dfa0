using UnityEngine;

/// <summary>
/// シングルトンを実現するクラス。
/// T：シングルトン対象のクラスを指定する。
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T: MonoBehaviour
{
	/// <summary>
	/// シングルトンとなるインスタンス
	/// </summary>
	private static T _instance;
	
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static T instance
	{
		get {
			if (_instance == null)
			{
				// Lazy lookup: the first scene object of type T found becomes the instance.
				_instance = (T)FindObjectOfType(typeof(T));

				if (_instance == null)
				{
					// ありえないケースだが、インスタンスが存在しない場合はエラーログを吐く。
					Debug.LogError(typeof(T) + "is nothing");
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Determines whether this instance is instance empty.
	/// </summary>
	/// <returns><c>true</c> if this instance is instance empty; otherwise, <c>false</c>.</returns>
	public static bool IsInstanceEmpty()
	{
		// True until the instance getter or Awake has stored an instance; it does not search the
		// scene.
		return (_instance == null);
	}

	/// <summary>
	/// インスタンスの初期化が済んでいるかを判定するフラグ．
	/// </summary>
	protected bool _isRedy = false;
	
	/// <summary>
	/// インスタンスの初期化が済んでいるかどうか
	/// </summary>
	/// <value><c>true</c> if isRedy; otherwise, <c>false</c>.</value>
	public bool isRedy
	{
		get { return _isRedy; }
	}
	
	/// <summary>
	/// オブジェクトの生成時にコールされるメソッド
	/// </summary>
	private void Awake ()
	{
		// Awake keeps any instance already stored, so a second copy does not replace it, and no
		// copy is destroyed.
		if (_instance == null)
		{
			_instance = (T)FindObjectOfType(typeof(T));
			if (_instance == null)
			{
				// ありえないケースだが、インスタンスが存在しない場合はエラーログを吐く。
				Debug.LogError(typeof(T) + "is nothing");
			}
		}
	}
}
