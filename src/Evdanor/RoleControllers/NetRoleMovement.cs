using UnityEngine;
using lormeRel;

namespace Evdanor.RoleControllers
{
	/// <summary>
	/// Role movement.
	/// Moves the role each physics step: the local player by the move stick, a computer player (on
	/// the master client) by RoleManager's AI state. The role keeps facing m_curRotate, which
	/// aiming sets; it turns to the way it walks only while it is not aiming.
	/// </summary>
	public class NetRoleMovement : Photon.MonoBehaviour
	{
		[Tooltip("移动速度")]public float m_Speed = 1.5f;
		[HideInInspector]public Vector2 m_AIStateSpeed;
		[HideInInspector]public float m_aiMoveAngle;
		[HideInInspector]public Quaternion m_curRotate = Quaternion.identity;
		[HideInInspector]public Vector3 m_patrolStartPos;

		// 快跑时的速度加成
		const float QuickRunMole = 0.5f;

		RoleManager m_role;
		Rigidbody2D m_Rigidbody;

		public Rigidbody2D Rigidbody{get{return m_Rigidbody;}}

		void Awake ()
		{
			m_role = GetComponent<RoleManager> ();
			m_Rigidbody = GetComponent<Rigidbody2D> ();
			m_curRotate = transform.rotation;
		}

		void FixedUpdate ()
		{
			BattleView view = BattleView.s_instance;
			if (view == null || view.m_GameTime <= 0 || Global.mGameState == Game_State.Game_State_end || Global.mGameState == Game_State.Game_State_Pause) {
				m_Rigidbody.velocity = Vector2.zero;
				return;
			}
			float speed = m_Speed * (1 + m_role.getSpdMole ());
			if (m_role.m_isquickRun) {
				speed += m_Speed * QuickRunMole;
			}
			if (m_role.m_isAI) {
				if (PhotonNetwork.isMasterClient) {
					AIMove (speed);
				}
				return;
			}
			if (!photonView.isMine) {
				return;
			}
			Vector2 dir = view.m_moveStick.isActive ? view.m_moveStick.m_dir : Vector2.zero;
			m_Rigidbody.velocity = dir * speed;
			if (dir != Vector2.zero && !m_role.EnableFire && m_role.enableChangeRotate ()) {
				Face (dir);
			}
			m_Rigidbody.rotation = m_curRotate.eulerAngles.z;
		}

		/// <summary>
		/// Patrol walks at m_AIStateSpeed; chase walks to the target and runaway walks off from it,
		/// both facing it so the computer player can shoot.
		/// </summary>
		void AIMove (float speed)
		{
			RoleManager target = m_role.TargetAiEnemy;
			if (m_role.m_AiState == GameManager.Player_AI_State.Player_AI_State_patrol || target == null) {
				m_Rigidbody.velocity = m_AIStateSpeed;
				Face (m_AIStateSpeed);
			} else if (m_role.m_AiState == GameManager.Player_AI_State.Player_AI_State_chase || m_role.m_AiState == GameManager.Player_AI_State.Player_AI_State_runaway) {
				Vector2 toTarget = target.transform.position - transform.position;
				m_Rigidbody.velocity = toTarget.normalized * speed * (m_role.m_AiState == GameManager.Player_AI_State.Player_AI_State_chase ? 1 : -1);
				Face (toTarget);
			}
			m_Rigidbody.rotation = m_curRotate.eulerAngles.z;
		}

		// The role's sprite looks up the y axis, so a direction at angle a faces a - 90 degrees.
		void Face (Vector2 dir)
		{
			if (dir == Vector2.zero) {
				return;
			}
			float angle = Vector2.Angle (Vector2.right, dir);
			if (dir.y < 0) {
				angle = -angle;
			}
			m_curRotate = Quaternion.Euler (0, 0, angle - 90);
		}
	}
}
