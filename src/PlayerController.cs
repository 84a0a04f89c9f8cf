/*
 * Moves a locally owned player each frame along the flat line toward the main camera, with W and S
 * changing a signed speed and the horizontal mouse axis turning it about the vertical axis.
 * Objects owned by other clients lose their camera and this script at start.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	GameObject camera;				//Cameraオブジェクトの置き場
	public float maximumSpeed;		//最高速度
	public float minimumSpeed;		//最低速度
	float acceleration;				//加速度:ｖ
	float deceleration;				//減
	float moveSpeed;				//移動速度
	float mouseSensitivity;			//マウスでの回転
	Animator animator;				//アニメーター

	[SerializeField] private Rigidbody myRigid;
	[SerializeField] private PhotonView myPV;
	[SerializeField] private Camera   myView;

	// Use this for initialization
	void Start ()
	{
		// オブジェクトが自分のものではない場合には操作をできなくする
		if (! (myPV.isMine)){
			myView.transform.gameObject.SetActive(false);
			Destroy(this);
		}

		InitializeStatus();				//ステータスイニシャライズ
	}
	
	// Update is called once per frame
	void Update ()
	{
		TranslationObject();			//オブジェクト移動
		RotationObject();				//オブジェクト回転
	}

	/// <summary>
	/// オブジェクトの移動
	/// </summary>
	void TranslationObject()
	{
		Vector3 cameraPosition = camera.transform.position;	//カメラ座標
		Vector3 moveDirection = Vector3.zero;				//移動方向

		moveDirection = cameraPosition - this.transform.localPosition;	//カメラ座標から自身の座標を引いたベクトル
		// Zeroing y before normalizing keeps movement on the ground plane even when the camera
		// sits above.
		moveDirection.y = 0.0f;											//Y方向には移動しないようにする
		moveDirection = Vector3.Normalize( moveDirection );				//正規化

		// W lowers the speed toward minimumSpeed and S raises it toward maximumSpeed; since the
		// direction points at the camera, a negative speed moves away from it.
		if( Input.GetKey( KeyCode.W ))
		{
			moveSpeed -= acceleration;
			if ( moveSpeed <= minimumSpeed )
				moveSpeed = minimumSpeed;
		}
		else if( Input.GetKey( KeyCode.S ))
		{
			moveSpeed += acceleration;
			if ( moveSpeed >= maximumSpeed )
				moveSpeed = maximumSpeed;
		}
		else//減速
		{
			// With no key, each frame keeps 30% of the speed: 1.0 becomes 0.3, then 0.09.
			moveSpeed *= deceleration;
		}

		this.transform.localPosition += moveDirection * moveSpeed;//座標計算

		animator.SetFloat("MoveSpeed", moveSpeed);//ステータス変更
	}
	
	void RotationObject()
	{
		Vector3 objPosition = this.transform.localPosition;

		this.transform.RotateAround( objPosition, Vector3.up , Input.GetAxis( "Mouse X" ) * Time.deltaTime * mouseSensitivity );
	}

	void InitializeStatus()
	{
		camera = GameObject.Find( "Main Camera" );

		acceleration		= 0.1f;
		deceleration		= 0.3f;
		moveSpeed			= 0;
		mouseSensitivity	= 200;

		animator = this.gameObject.GetComponentInChildren<Animator>();//アニメーター取得
	}
}
